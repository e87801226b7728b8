/*
 * Lets the user pick an interface language from en-US plus each specific culture found as a
 * satellite resource assembly in a subfolder of the startup folder. Items are stored as
 * CultureInfo objects and drawn by their native names. OK with a culture different from the saved
 * one, once the warning is confirmed, saves that culture name to settings and restarts the
 * program.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;
using Trace_Net.Properties;

namespace Trace_Net.Forms
{
    public partial class UpdateLanguageDialog : BaseForm
    {
        #region Constructor(s)

        public UpdateLanguageDialog()
            : base()
        {
            InitializeComponent();
            // The list must exist before it can be filled, so this runs after InitializeComponent.
            // The folders are scanned only once, when the dialog is built.
            UpdateLanguages();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Draws each item as the native name of its culture, so the displayed
        /// language name appears in its own language.
        /// </summary>
        /// <param name="sender">The ListBox containing available languages</param>
        /// <param name="e">Drawing data for the item</param>
        private void listAvailableLangs_DrawItem(object sender, DrawItemEventArgs e)
        {
            // DrawItem can be raised with index -1 when there is no item to draw; that case draws
            // nothing.
            if (e.Index >= 0)
            {
                String sText = ((CultureInfo)listAvailableLangs.Items[e.Index]).NativeName;
                e.DrawBackground();
                // The item's own foreground colour keeps selected text readable against the
                // highlight background drawn just before.
                using (Brush myBrush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(sText, e.Font, myBrush, new PointF(e.Bounds.X, e.Bounds.Y));
            }
        }

        /// <summary>
        /// Saves the language/culture selected by the user and restarts
        /// the application after the user confirms the change.
        /// </summary>
        /// <param name="sender">Needed for the event handler, not used by this method</param>
        /// <param name="e">Needed for the event handler, not used by this method</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The conditions short-circuit in order: with no selection, or with the saved culture
            // selected, no warning is shown, and only Yes reaches the save. In every case the
            // button's DialogResult of OK closes the dialog.
            if (listAvailableLangs.SelectedIndex > -1 &&
                Settings.Default.CurrentCulture != ((CultureInfo)listAvailableLangs.Items[listAvailableLangs.SelectedIndex]).Name &&
                MessageBox.Show(Resources.Warn_ChangeCulture, Resources.Warn_UpdateLang_Header, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Settings.Default.CurrentCulture = ((CultureInfo)listAvailableLangs.Items[listAvailableLangs.SelectedIndex]).Name;
                Settings.Default.Save();
                   Program.Restart();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Repaints the dialog so the owner-drawn list redraws its items after the selection moves.
        /// </summary>
        private void listAvailableLangs_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        #endregion

        #region Methods

        private void UpdateLanguages()
        {
            // en-US is always listed first, without a scan, so it is offered even with no
            // satellite folders. An en-US subfolder would add it a second time.
            listAvailableLangs.Items.Add(new CultureInfo("en-US"));

            // find subdirectories that reside in the startup folder with a resource file
            DirectoryInfo dirInfo = new DirectoryInfo(Application.StartupPath);
            // Example: for "TraceView.exe" each subfolder is searched for
            // "TraceView.resources.dll". Only direct subfolders are visited.
            string m_sResourceDllName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            foreach (DirectoryInfo cultureDirectory in dirInfo.GetDirectories())
            {
                foreach (FileInfo nfo in cultureDirectory.GetFiles(m_sResourceDllName + ".resources.dll"))
                {
                    try
                    {
                        // get the culture name from the assembly
                        CultureInfo info = new CultureInfo(FindCultureFromAssembly(nfo.FullName));

                        // check to make sure this is a specific culture 
                        // and NOT a neutral culture
                        if (!info.IsNeutralCulture)
                        {
                            // add this culture to our list of available cultures
                            listAvailableLangs.Items.Add(info);
                        }
                    }
                    catch
                    {
                        // not a proper resource file
                        // eat the exception
                    }
                }
            }
        }// End of UpdateLanguages();

        /// <summary>
        /// Gets the culture from the assembly name list
        /// </summary>
        /// <param name="sAssemblyPath">Path to the assembly for which to find the culture</param>
        /// <returns>culture from assembly name</returns>
        private static string FindCultureFromAssembly(string sAssemblyPath)
        {
            // load the assembly
            Assembly asm = Assembly.LoadFile(sAssemblyPath);
            // get the assembly name and split it up into name/value components
            string[] sValues = asm.FullName.Split(new char[] { ',' });

            // get the culture info from the assembly
            string sCulture = string.Empty;
            foreach (string sValue in sValues)
            {
                if (sValue.Trim().StartsWith("Culture"))
                    sCulture = sValue.Trim().Replace("Culture=", string.Empty);
            }// End of foreach()

            return sCulture;
        }


        #endregion
    }
}
