/*
 * A wizard page for the steps between the first and the last: a Banner along the top naming the
 * step, and the page's own controls below it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class InternalWizardPage : WizardPage
	{
		protected WizardBanner Banner;

		public InternalWizardPage()
		{
			this.Banner = new WizardBanner();
			this.SuspendLayout();
			this.Controls.Add(this.Banner);
			this.Name = "InternalWizardPage";
			this.Size = new Size(618, 347);
			this.ResumeLayout(false);
		}
	}
}
