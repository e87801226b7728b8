/*
 * Arguments of a page's Next and Back steps. Setting Cancel keeps the wizard on the page.
 */
using System.ComponentModel;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class WizardPageEventArgs : CancelEventArgs
	{
		public WizardPageEventArgs()
		{
		}
	}

	public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);
}
