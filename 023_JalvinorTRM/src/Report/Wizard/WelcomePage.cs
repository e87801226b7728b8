/*
 * First wizard page: each time it becomes active it sets the buttons so that only Next is offered.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.Report.Wizard
{
    public partial class WelcomePage : ExternalWizardPage
    {
        public WelcomePage()
        {
            InitializeComponent();
        }

        private void WelcomePage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SetWizardButtons(WizardButtons.Next);
        }
    }
}
