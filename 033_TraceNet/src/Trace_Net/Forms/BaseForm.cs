/*
 * Common base of the viewer's main window and dialogs. The forms use only Form's own members.
 */
using System.Windows.Forms;

namespace Trace_Net.Forms
{
    public class BaseForm : Form
    {
    }
}
