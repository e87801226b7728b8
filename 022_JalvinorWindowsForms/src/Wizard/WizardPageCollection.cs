/*
 * The pages of a WizardForm in their order. Adding a page puts it, hidden and filling, into the
 * form's page panel and ties it to the form.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class WizardPageCollection : Collection<WizardPage>
	{
		private readonly WizardForm moWizard;

		internal WizardPageCollection(WizardForm wizard)
		{
			moWizard = wizard;
		}

		protected override void InsertItem(int index, WizardPage page)
		{
			base.InsertItem(index, page);
			Attach(page);
		}

		private void Attach(WizardPage page)
		{
			page.Wizard = moWizard;
			page.Visible = false;
			page.Dock = DockStyle.Fill;
			moWizard.PagePanel.Controls.Add(page);
		}
	}
}
