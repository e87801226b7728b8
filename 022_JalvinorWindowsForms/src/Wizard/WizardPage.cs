/*
 * One step of a WizardForm. The form raises SetActive each time the page is shown, and calls
 * OnWizardNext, OnWizardBack and OnWizardFinish when the user leaves it; the base methods of Next
 * and Back only raise the WizardNext and WizardBack events, so a page that overrides them without
 * calling base still moves on. Setting Cancel on the arguments keeps the wizard on the page.
 * DisplayPage tells the form whether to show the page at all when stepping past it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class WizardPage : UserControl
	{
		private WizardForm moWizard;

		public event CancelEventHandler SetActive;
		public event WizardPageEventHandler WizardNext;
		public event WizardPageEventHandler WizardBack;

		public WizardPage()
		{
		}

		/// <summary>
		/// Set by WizardForm.Pages when the page is added.
		/// </summary>
		internal WizardForm Wizard
		{
			get { return moWizard; }
			set { moWizard = value; }
		}

		public WizardForm GetWizard()
		{
			if (moWizard != null)
				return moWizard;
			return this.FindForm() as WizardForm;
		}

		public void SetWizardButtons(WizardButtons buttons)
		{
			WizardForm wizard = GetWizard();
			if (wizard != null)
				wizard.SetWizardButtons(buttons);
		}

		public void SetActivePage(string pageName)
		{
			WizardForm wizard = GetWizard();
			if (wizard != null)
				wizard.SetActivePage(pageName);
		}

		/// <summary>
		/// False makes Next and Back step over this page.
		/// </summary>
		public virtual bool DisplayPage(WizardForm wizard)
		{
			return true;
		}

		protected internal virtual void OnSetActive(CancelEventArgs e)
		{
			if (SetActive != null)
				SetActive(this, e);
		}

		public virtual void OnWizardNext(WizardPageEventArgs e)
		{
			if (WizardNext != null)
				WizardNext(this, e);
		}

		public virtual void OnWizardBack(WizardPageEventArgs e)
		{
			if (WizardBack != null)
				WizardBack(this, e);
		}

		public virtual void OnWizardFinish(CancelEventArgs e)
		{
		}
	}
}
