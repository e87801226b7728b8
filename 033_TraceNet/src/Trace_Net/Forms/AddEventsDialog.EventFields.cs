/*
 * Fills the event dialog from a measured event and writes the edited comment back when OK is
 * pressed. The constructor formats location, loss and reflectance with their units and labels the
 * source as automatic or manual. It also builds a type description from the event type, its
 * reflectiveness and whether it is a gainer. Nothing is written to the event until btnOk_Click
 * runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvinor.CF.OTDR.Logic;

namespace Trace_Net.Forms
{
	public partial class AddEventsDialog : BaseForm
	{
        /// <summary>
        /// The event being shown; only its Comment is ever changed.
        /// </summary>
        private CEvent moEvent;

		#region Constructor/Destructor
		public AddEventsDialog(CEvent oEvent) : base()
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
            moEvent = oEvent;
            // Location uses the pattern "###0.0##", which keeps one to three decimals, so 1234.5
            // shows as "1234.5", 12.3456 as "12.346" and 5 as "5.0".
            txtLocation.Text = String.Format(Trace_Net.Properties.Resources.Message_DistanceAndUnit, moEvent.Location.InCurrentUnits.ToString("###0.0##"), moEvent.Trace.DistanceUnits);
            // Loss and reflectance use default number formatting with a dB unit, filled through
            // the same value-and-unit template as the location.
            txtLoss.Text = String.Format(Trace_Net.Properties.Resources.Message_DistanceAndUnit, moEvent.Loss.ToString(), Trace_Net.Properties.Resources.Unit_dB);
            txtReflectance.Text = String.Format(Trace_Net.Properties.Resources.Message_DistanceAndUnit, moEvent.Reflectance.ToString(), Trace_Net.Properties.Resources.Unit_dB);
            if (oEvent.SoftwareCreated)
                txtSource.Text = Trace_Net.Properties.Resources.Event_Auto;
            else
                txtSource.Text = Trace_Net.Properties.Resources.Event_Manual;
            txtComment.Text = oEvent.Comment;
            // An event type not listed below leaves this empty, so the type box stays blank unless
            // the event is a gainer.
            string sType=string.Empty;
            switch (oEvent.Type)
            {
                case EventTypes.TwoPoint: sType = Trace_Net.Properties.Resources.Event_TwoPoint; break;
                case EventTypes.Single: sType = Trace_Net.Properties.Resources.Event_Single; break;
                case EventTypes.Multiple: sType = Trace_Net.Properties.Resources.Event_Multiple; break;
                case EventTypes.Start:sType = Trace_Net.Properties.Resources.Event_Start; break;
                case EventTypes.End: sType = Trace_Net.Properties.Resources.Event_End; break;
            }
            string sRefl;
            if (oEvent.IsReflective)
                sRefl =  Trace_Net.Properties.Resources.Event_Reflective;
            else sRefl =  Trace_Net.Properties.Resources.Event_NonReflective;
            // A gainer replaces whatever type text was chosen above.
            if (oEvent.IsGainer)
                sType = Trace_Net.Properties.Resources.Event_Gainer;
            // The reflective or non-reflective word is passed as the format argument, so it
            // appears only where the chosen type text has a placeholder for it.
            txtType.Text = String.Format(sType, sRefl);
		}
		#endregion
		
        /// <summary>
        /// Writes the comment back to the event; Cancel skips this, so the event keeps its old
        /// comment.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (moEvent != null)
                moEvent.Comment = this.txtComment.Text;
        }
    }
}
