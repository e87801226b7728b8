/*
 * Shows a miniature graph of a trace collection beside the active trace's details. Callers change
 * the collection returned by Traces, then call UpdateData. UpdateData rebinds the graph, fills or
 * clears the read-only boxes, and repaints. Text is forwarded to the graph, which starts with the
 * select-traces prompt.
 */
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using Jalvinor.Windows.Otdr.Controls;
using Jalvinor.CF.IO.OTDR.SOR;

namespace Trace_Net
{
    public partial class CMiniInfoPane : UserControl
    {
        public CMiniInfoPane()
        {
            InitializeComponent();
            cTraceMiniGraph.Text = Trace_Net.Properties.Resources.msg_SelectTraces ;
            // The pane owns this single collection and nothing shown replaces it, so callers edit
            // it in place.
            mTraces = new CTraces();
            cTraceMiniGraph.Reset();
        }

        public CTraces Traces
        {
            get
            {
                return mTraces;
            }
        }

        public override string Text
        {
            get { return cTraceMiniGraph.Text; }
            set { cTraceMiniGraph.Text = value; }
        }
        public void UpdateData()
        {
            cTraceMiniGraph.Traces = mTraces;
            cTraceMiniGraph.Reset();
            
            if (mTraces.ActiveTrace != null)
            {
                txtCableID.Text = mTraces.ActiveTrace.CableID;
                // Date and time are joined by one space, each in the current culture's short
                // format.
                txtDate.Text = mTraces.ActiveTrace.TimeStamp.ToShortDateString() + " " + mTraces.ActiveTrace.TimeStamp.ToShortTimeString();
                txtFiber.Text = mTraces.ActiveTrace.FiberNumber.ToString();
                txtWavelength.Text = mTraces.ActiveTrace.Wavelength.ToString();
            }
            else
            {
                txtCableID.Text = string.Empty;
                txtDate.Text = string.Empty;
                txtFiber.Text = string.Empty;
                txtWavelength.Text = string.Empty;
            }
            // Forces an immediate repaint so the graph shows the rebound, reset traces.
            cTraceMiniGraph.Refresh(); 
        }
    }
}
