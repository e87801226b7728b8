/*
 * Sets up the wizard page for the dual power meter: the constructor records the model and its
 * display name before building the controls, and the page shows only for one welcome-page
 * selection.
 */
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;

using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public partial class SetupOPM5Page : BaseInternalPage
	{
		public SetupOPM5Page()
			: base()
		{
			Model = Jalvinor.Devices.Connection.DeviceModel.OPM5;
			ModelDisplay = Properties.Resources.Model_OPM5DDisplay;
			InitializeComponent();
		}

		/// <summary>
		/// Shown only when the instrument chosen on the welcome page is OPM5Series.
		/// </summary>
		public override bool DisplayPage(WizardForm pWizard)
		{
            WelcomePage tPage = (WelcomePage)pWizard.FindPage("WelcomePage");
            return (tPage.SelectedInstrument == Jalvinor.Devices.Connection.DeviceModel.OPM5);
		}
	}
}
