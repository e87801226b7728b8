/*
 * Shows the details of one measured event in read-only boxes and lets the user edit only its
 * comment. The constructor formats location, loss, reflectance, source and type from the event.
 * The OK handler copies the comment text back onto the stored event; Cancel leaves the event
 * unchanged.
 */
using System;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;

namespace Trace_Net.Forms
{
	public partial class AddEventsDialog : BaseForm
	{
        private CEvent moEvent;

		public AddEventsDialog(CEvent oEvent)
		{
			InitializeComponent();

            moEvent = oEvent;

			// The "###0.0##" format always shows at least one decimal and at most three, so 5
			// gives "5.0" and 12.34567 gives "12.346".
			txtLocation.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit,
                ((Jalvinor.CF.Distance)moEvent.Location).InCurrentUnits.ToString("###0.0##"), moEvent.Trace.DistanceUnits);

            txtLoss.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit,
            moEvent.Loss.ToString(), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);

            // Reflectance is shown only for reflective events; all others show "--".
            if (moEvent.IsReflective)
                txtReflectance.Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit,
                    moEvent.Reflectance.ToString(), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
            else
                txtReflectance.Text = "--";

			if (oEvent.SoftwareCreated)
				txtSource.Text = Jalvinor.TRM.TraceView.Properties.Resources.Event_Auto;
			else
				txtSource.Text = Jalvinor.TRM.TraceView.Properties.Resources.Event_Manual;

			txtComment.Text = oEvent.Comment;

			// If the type matches no case in the switch, BaseFormat stays empty and the type box
			// ends up blank.
			string BaseFormat = string.Empty;

			switch (oEvent.Type)
			{
			case EventTypes.TwoPoint:
				BaseFormat = Jalvinor.TRM.TraceView.Properties.Resources.Event_TwoPoint;
				break;
			case EventTypes.Single:
				BaseFormat = Jalvinor.TRM.TraceView.Properties.Resources.Event_Single;
				break;
			case EventTypes.Multiple:
				BaseFormat = Jalvinor.TRM.TraceView.Properties.Resources.Event_Multiple;
				break;
			case EventTypes.Start:
				BaseFormat = Jalvinor.TRM.TraceView.Properties.Resources.Event_Start;
				break;
			case EventTypes.End:
				BaseFormat = Jalvinor.TRM.TraceView.Properties.Resources.Event_End;
				break;
			}

			string Arg;
			if (oEvent.IsReflective)
				Arg = Jalvinor.TRM.TraceView.Properties.Resources.Event_Reflective;
			else
				Arg = Jalvinor.TRM.TraceView.Properties.Resources.Event_NonReflective;

			// A gainer replaces the type-based format, but the reflective or non-reflective
			// argument is still passed to it.
			if (oEvent.IsGainer)
				BaseFormat = Jalvinor.TRM.TraceView.Properties.Resources.Event_Gainer;

			txtType.Text = string.Format(BaseFormat, Arg);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// The comment is written back only when OK is clicked.
			if (moEvent != null)
				moEvent.Comment = txtComment.Text;
		}
	}
}
