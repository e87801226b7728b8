/*
 * Wizard step that hosts the rules selection control. When it becomes active it offers Back and
 * Next. Leaving it either way shows a yes/no prompt if the control reports changed data, then
 * clears that flag. DisplayPage looks up the data selection page and returns false.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Jalvinor.TRM.RulesSelection;
using Jalvinor.CF.Settings;
using Jalvinor.TRM.Report.Wizard.Properties;
using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.Report.Wizard
{
    public partial class RulesSelectionPage : BaseInternalPage
    {
        /// <summary>
        /// Set by DisplayPage from the wizard's page list.
        /// </summary>
        private DataSelectionPage dsp;

        public RulesSelectionPage()
        {
            InitializeComponent();
        }

        private void InitializeData()
        {
        }

        private void SaveData()
        {
            if (rulesSelection1.DataChanged)
            {
                MessageBox.Show(Resources.Do_You_Wish_To_Save_Changes, Resources.Data_changed, MessageBoxButtons.YesNo);
                // Clearing the flag stops the prompt from repeating on the next Back or Next until
                // the control marks its data as changed again.
                rulesSelection1.DataChanged = false;
            }
        }

        public override bool DisplayPage(WizardForm pWizard)
        {
            // The cast throws if the page found under that name is of another type.
            dsp = (DataSelectionPage)pWizard.FindPage("DataSelectionPage");
            return false;
        }

        private void RulesSelectionPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
            this.InitializeData();
        }

        private void RulesSelectionPage_WizardBack(object sender, WizardPageEventArgs e)
        {
            this.SaveData();
        }

        private void RulesSelectionPage_WizardNext(object sender, WizardPageEventArgs e)
        {
            this.SaveData();
        }
    }
}
