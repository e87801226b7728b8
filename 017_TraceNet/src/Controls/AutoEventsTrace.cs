/*
 * A read-only panel that shows one trace's file name, wavelength, pulse, group index and
 * backscatter inside a single group box. Callers fill most fields by writing to the exposed text
 * boxes and masked editors directly. The wavelength is the exception: it is stored as a number,
 * and its setter formats it into its box. Index is only stored for the caller and starts at -1.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.TRM.TraceView.Properties;
using Jalvinor.Reporting.FiberOpticSummary;
using Infragistics.Win.UltraWinMaskedEdit;

namespace Trace_Net.Controls
{
    public class AutoEventsTrace : UserControl
    {
        private Int16 nWavelength;
        private System.ComponentModel.IContainer components;
        private GroupBox grpTrace;
        private UltraMaskedEdit txtBackscatter;
        private UltraMaskedEdit txtGIR;
        private TextBox txtFilename;
        private Label lblFilename;
        private Label lblBackscatter;
        private Label lblGIR;
        private TextBox txtPulse;
        private TextBox txtWavelength;
        private Label lblPulse;
        private Label lblWavelength;
        private int nIndex = -1;

        public AutoEventsTrace() 
            : base()
        {
            InitializeComponent();
        }

        #region Properties

        public int Index
        {
            get { return nIndex; }
            set { nIndex = value; }
        }

        public TextBox FileName
        {
            // The setter replaces only the field. The new text box is not added to the group box,
            // so the box on screen stays the one InitializeComponent created.
            set { txtFilename = value; }
            get { return txtFilename; }
        }

        public Int16 Wavelength
		{
			get { return nWavelength; }
			// The number and the shown text are set together: the value and the nanometer unit go
			// into the Message_DistanceAndUnit resource format.
			set { nWavelength = value; txtWavelength.Text = String.Format(Resources.Message_DistanceAndUnit, value, Resources.Unit_Nanometer); }
		}

        public TextBox Pulse
        {
            get { return txtPulse; }
        }

        public UltraMaskedEdit GIR
        {
            get { return txtGIR; }
        }

        public UltraMaskedEdit Backscatter
        {
            get { return txtBackscatter; }
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Layout and texts for each control come from the culture's resource file through
        /// ApplyResources. The two masked editors show decimals in fixed formats.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoEventsTrace));
            this.grpTrace = new System.Windows.Forms.GroupBox();
            this.txtBackscatter = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtGIR = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.txtPulse = new System.Windows.Forms.TextBox();
            this.txtWavelength = new System.Windows.Forms.TextBox();
            this.lblFilename = new System.Windows.Forms.Label();
            this.lblBackscatter = new System.Windows.Forms.Label();
            this.lblGIR = new System.Windows.Forms.Label();
            this.lblPulse = new System.Windows.Forms.Label();
            this.lblWavelength = new System.Windows.Forms.Label();
            this.grpTrace.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpTrace
            // 
            resources.ApplyResources(this.grpTrace, "grpTrace");
            this.grpTrace.Controls.Add(this.txtBackscatter);
            this.grpTrace.Controls.Add(this.txtGIR);
            this.grpTrace.Controls.Add(this.txtFilename);
            this.grpTrace.Controls.Add(this.txtPulse);
            this.grpTrace.Controls.Add(this.txtWavelength);
            this.grpTrace.Controls.Add(this.lblFilename);
            this.grpTrace.Controls.Add(this.lblBackscatter);
            this.grpTrace.Controls.Add(this.lblGIR);
            this.grpTrace.Controls.Add(this.lblPulse);
            this.grpTrace.Controls.Add(this.lblWavelength);
            this.grpTrace.Name = "grpTrace";
            this.grpTrace.TabStop = false;
            // 
            // txtBackscatter
            // 
            this.txtBackscatter.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Decimal;
            this.txtBackscatter.FormatString = "00.000";
            this.txtBackscatter.InputMask = "-nn.nn dB";
            resources.ApplyResources(this.txtBackscatter, "txtBackscatter");
            this.txtBackscatter.Name = "txtBackscatter";
            this.txtBackscatter.ReadOnly = true;
            // 
            // txtGIR
            // 
            this.txtGIR.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Decimal;
            this.txtGIR.FormatString = "0.000000";
            this.txtGIR.InputMask = "1.nnnnnn";
            resources.ApplyResources(this.txtGIR, "txtGIR");
            this.txtGIR.Name = "txtGIR";
            this.txtGIR.ReadOnly = true;
            // 
            // txtFilename
            // 
            resources.ApplyResources(this.txtFilename, "txtFilename");
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.ReadOnly = true;
            // 
            // txtPulse
            // 
            resources.ApplyResources(this.txtPulse, "txtPulse");
            this.txtPulse.Name = "txtPulse";
            this.txtPulse.ReadOnly = true;
            // 
            // txtWavelength
            // 
            resources.ApplyResources(this.txtWavelength, "txtWavelength");
            this.txtWavelength.Name = "txtWavelength";
            this.txtWavelength.ReadOnly = true;
            // 
            // lblFilename
            // 
            resources.ApplyResources(this.lblFilename, "lblFilename");
            this.lblFilename.Name = "lblFilename";
            // 
            // lblBackscatter
            // 
            resources.ApplyResources(this.lblBackscatter, "lblBackscatter");
            this.lblBackscatter.Name = "lblBackscatter";
            // 
            // lblGIR
            // 
            resources.ApplyResources(this.lblGIR, "lblGIR");
            this.lblGIR.Name = "lblGIR";
            // 
            // lblPulse
            // 
            resources.ApplyResources(this.lblPulse, "lblPulse");
            this.lblPulse.Name = "lblPulse";
            // 
            // lblWavelength
            // 
            resources.ApplyResources(this.lblWavelength, "lblWavelength");
            this.lblWavelength.Name = "lblWavelength";
            // 
            // AutoEventsTrace
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.grpTrace);
            this.Name = "AutoEventsTrace";
            resources.ApplyResources(this, "$this");
            this.grpTrace.ResumeLayout(false);
            this.grpTrace.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
