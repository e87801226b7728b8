/*
 * Empty, non-minimizable window that CompletePage fills with the preview control while it is
 * enlarged.
 */
using System.Windows.Forms;

namespace Jalvinor
{
    /// <summary>
    /// Form used to show the report preview enlarged in its own window.
    /// </summary>
    public partial class FloatingPreview : Form
    {
        public FloatingPreview()
        {
            InitializeComponent();
        }
    }
}
