/*
 * Declares static state shared by all instances of this partial control.
 */
using System.Drawing.Printing;
using System.Security;
using System.Windows.Forms;

namespace Trace_Net.Forms
{
    public partial class TraceNetControl : UserControl
    {
        /// <summary>
        /// Starts false; once any instance sets it, every instance sees it.
        /// </summary>
        private static bool mbIgnoreFurtherErrors = false;
        private static readonly string LASER_CONFIG_FILENAME = "otdr_config.xml";
    }
}
