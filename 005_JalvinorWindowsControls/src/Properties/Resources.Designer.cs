/*
 * Typed access to the strings and images of Properties/Resources.resx (images are blank placeholders).
 */
namespace Jalvinor.Windows.Controls.ResultsManager.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Jalvinor.Windows.Controls.ResultsManager.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        internal static string btnText_OK { get { return ResourceManager.GetString("btnText_OK", Culture); } }
        internal static string btnText_Edit { get { return ResourceManager.GetString("btnText_Edit", Culture); } }
        internal static string btnText_OpenViewer { get { return ResourceManager.GetString("btnText_OpenViewer", Culture); } }
        internal static string strFolder { get { return ResourceManager.GetString("strFolder", Culture); } }
        internal static string strJob { get { return ResourceManager.GetString("strJob", Culture); } }
        internal static string strEnd1 { get { return ResourceManager.GetString("strEnd1", Culture); } }
        internal static string strEnd2 { get { return ResourceManager.GetString("strEnd2", Culture); } }
        internal static string strCable { get { return ResourceManager.GetString("strCable", Culture); } }
        internal static string strFiberNum { get { return ResourceManager.GetString("strFiberNum", Culture); } }
        internal static string strNewFolder { get { return ResourceManager.GetString("strNewFolder", Culture); } }
        internal static string strInvalidDestination { get { return ResourceManager.GetString("strInvalidDestination", Culture); } }
        internal static string TitleConvert { get { return ResourceManager.GetString("TitleConvert", Culture); } }
        internal static string TitleSaveAs { get { return ResourceManager.GetString("TitleSaveAs", Culture); } }
        internal static global::System.Drawing.Bitmap AT_Button { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AT_Button", Culture); } }
        internal static global::System.Drawing.Bitmap SM { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SM", Culture); } }
        internal static global::System.Drawing.Bitmap MM { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MM", Culture); } }
        internal static global::System.Drawing.Bitmap OPM { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("OPM", Culture); } }
    }
}
