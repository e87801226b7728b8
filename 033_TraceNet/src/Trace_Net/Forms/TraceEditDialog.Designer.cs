namespace Trace_Net.Forms
{
	partial class TraceEditDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceEditDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.txtTraceComment = new System.Windows.Forms.TextBox();
			this.txtFarSite = new System.Windows.Forms.TextBox();
			this.txtTestSite = new System.Windows.Forms.TextBox();
			this.txtTestedBy = new System.Windows.Forms.TextBox();
			this.txtCableType = new System.Windows.Forms.TextBox();
			this.txtCableID = new System.Windows.Forms.TextBox();
			this.txtAverage = new System.Windows.Forms.TextBox();
			this.txtDataPoint = new System.Windows.Forms.TextBox();
			this.txtRange = new System.Windows.Forms.TextBox();
			this.txtPulsewidth = new System.Windows.Forms.TextBox();
			this.txtWavelength = new System.Windows.Forms.TextBox();
			this.txtNumEvents = new System.Windows.Forms.TextBox();
			this.lblTraceComment = new System.Windows.Forms.Label();
			this.lblFarSite = new System.Windows.Forms.Label();
			this.lblTestSite = new System.Windows.Forms.Label();
			this.lblOperator1 = new System.Windows.Forms.Label();
			this.lblCableType = new System.Windows.Forms.Label();
			this.lblCableID = new System.Windows.Forms.Label();
			this.lblReflThresh = new System.Windows.Forms.Label();
			this.lblNumEvents = new System.Windows.Forms.Label();
			this.lblBackscatter = new System.Windows.Forms.Label();
			this.lblIndex = new System.Windows.Forms.Label();
			this.lblAverage = new System.Windows.Forms.Label();
			this.lblDatapoint = new System.Windows.Forms.Label();
			this.lblRange = new System.Windows.Forms.Label();
			this.lblPulsewidth = new System.Windows.Forms.Label();
			this.lblWavelength = new System.Windows.Forms.Label();
			this.lblFiber = new System.Windows.Forms.Label();
			this.lblDate = new System.Windows.Forms.Label();
			this.dateTimePickerTrace = new System.Windows.Forms.DateTimePicker();
			this.lblFrontPanel = new System.Windows.Forms.Label();
			this.lblLaunchCable = new System.Windows.Forms.Label();
			this.lblReceiveCable = new System.Windows.Forms.Label();
			this.txtBackScatter = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtReflThresh = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtLaunchCable = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtReceiveCable = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtFrontPanelOffset = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtIndex = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtFiber = new Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit();
			this.txtOperator2 = new System.Windows.Forms.TextBox();
			this.lblOperator2 = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.lblCompany = new System.Windows.Forms.Label();
			this.lblOtdrLoc = new System.Windows.Forms.Label();
			this.cmbOTDRLocation = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// txtTraceComment
			// 
			resources.ApplyResources(this.txtTraceComment, "txtTraceComment");
			this.txtTraceComment.Name = "txtTraceComment";
			// 
			// txtFarSite
			// 
			resources.ApplyResources(this.txtFarSite, "txtFarSite");
			this.txtFarSite.Name = "txtFarSite";
			this.txtFarSite.Leave += new System.EventHandler(this.txtFarSite_Leave);
			// 
			// txtTestSite
			// 
			resources.ApplyResources(this.txtTestSite, "txtTestSite");
			this.txtTestSite.Name = "txtTestSite";
			this.txtTestSite.Leave += new System.EventHandler(this.txtTestSite_Leave);
			// 
			// txtTestedBy
			// 
			resources.ApplyResources(this.txtTestedBy, "txtTestedBy");
			this.txtTestedBy.Name = "txtTestedBy";
			// 
			// txtCableType
			// 
			resources.ApplyResources(this.txtCableType, "txtCableType");
			this.txtCableType.Name = "txtCableType";
			// 
			// txtCableID
			// 
			resources.ApplyResources(this.txtCableID, "txtCableID");
			this.txtCableID.Name = "txtCableID";
			// 
			// txtAverage
			// 
			resources.ApplyResources(this.txtAverage, "txtAverage");
			this.txtAverage.Name = "txtAverage";
			this.txtAverage.ReadOnly = true;
			// 
			// txtDataPoint
			// 
			resources.ApplyResources(this.txtDataPoint, "txtDataPoint");
			this.txtDataPoint.Name = "txtDataPoint";
			this.txtDataPoint.ReadOnly = true;
			// 
			// txtRange
			// 
			resources.ApplyResources(this.txtRange, "txtRange");
			this.txtRange.Name = "txtRange";
			this.txtRange.ReadOnly = true;
			// 
			// txtPulsewidth
			// 
			resources.ApplyResources(this.txtPulsewidth, "txtPulsewidth");
			this.txtPulsewidth.Name = "txtPulsewidth";
			this.txtPulsewidth.ReadOnly = true;
			// 
			// txtWavelength
			// 
			resources.ApplyResources(this.txtWavelength, "txtWavelength");
			this.txtWavelength.Name = "txtWavelength";
			this.txtWavelength.ReadOnly = true;
			// 
			// txtNumEvents
			// 
			resources.ApplyResources(this.txtNumEvents, "txtNumEvents");
			this.txtNumEvents.Name = "txtNumEvents";
			this.txtNumEvents.ReadOnly = true;
			// 
			// lblTraceComment
			// 
			resources.ApplyResources(this.lblTraceComment, "lblTraceComment");
			this.lblTraceComment.Name = "lblTraceComment";
			// 
			// lblFarSite
			// 
			resources.ApplyResources(this.lblFarSite, "lblFarSite");
			this.lblFarSite.Name = "lblFarSite";
			// 
			// lblTestSite
			// 
			resources.ApplyResources(this.lblTestSite, "lblTestSite");
			this.lblTestSite.Name = "lblTestSite";
			// 
			// lblOperator1
			// 
			resources.ApplyResources(this.lblOperator1, "lblOperator1");
			this.lblOperator1.Name = "lblOperator1";
			// 
			// lblCableType
			// 
			resources.ApplyResources(this.lblCableType, "lblCableType");
			this.lblCableType.Name = "lblCableType";
			// 
			// lblCableID
			// 
			resources.ApplyResources(this.lblCableID, "lblCableID");
			this.lblCableID.Name = "lblCableID";
			// 
			// lblReflThresh
			// 
			resources.ApplyResources(this.lblReflThresh, "lblReflThresh");
			this.lblReflThresh.Name = "lblReflThresh";
			// 
			// lblNumEvents
			// 
			resources.ApplyResources(this.lblNumEvents, "lblNumEvents");
			this.lblNumEvents.Name = "lblNumEvents";
			// 
			// lblBackscatter
			// 
			resources.ApplyResources(this.lblBackscatter, "lblBackscatter");
			this.lblBackscatter.Name = "lblBackscatter";
			// 
			// lblIndex
			// 
			resources.ApplyResources(this.lblIndex, "lblIndex");
			this.lblIndex.Name = "lblIndex";
			// 
			// lblAverage
			// 
			resources.ApplyResources(this.lblAverage, "lblAverage");
			this.lblAverage.Name = "lblAverage";
			// 
			// lblDatapoint
			// 
			resources.ApplyResources(this.lblDatapoint, "lblDatapoint");
			this.lblDatapoint.Name = "lblDatapoint";
			// 
			// lblRange
			// 
			resources.ApplyResources(this.lblRange, "lblRange");
			this.lblRange.Name = "lblRange";
			// 
			// lblPulsewidth
			// 
			resources.ApplyResources(this.lblPulsewidth, "lblPulsewidth");
			this.lblPulsewidth.Name = "lblPulsewidth";
			// 
			// lblWavelength
			// 
			resources.ApplyResources(this.lblWavelength, "lblWavelength");
			this.lblWavelength.Name = "lblWavelength";
			// 
			// lblFiber
			// 
			resources.ApplyResources(this.lblFiber, "lblFiber");
			this.lblFiber.Name = "lblFiber";
			// 
			// lblDate
			// 
			resources.ApplyResources(this.lblDate, "lblDate");
			this.lblDate.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.lblDate.Name = "lblDate";
			// 
			// dateTimePickerTrace
			// 
			resources.ApplyResources(this.dateTimePickerTrace, "dateTimePickerTrace");
			this.dateTimePickerTrace.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerTrace.Name = "dateTimePickerTrace";
			// 
			// lblFrontPanel
			// 
			resources.ApplyResources(this.lblFrontPanel, "lblFrontPanel");
			this.lblFrontPanel.Name = "lblFrontPanel";
			// 
			// lblLaunchCable
			// 
			resources.ApplyResources(this.lblLaunchCable, "lblLaunchCable");
			this.lblLaunchCable.Name = "lblLaunchCable";
			// 
			// lblReceiveCable
			// 
			resources.ApplyResources(this.lblReceiveCable, "lblReceiveCable");
			this.lblReceiveCable.Name = "lblReceiveCable";
			// 
			// txtBackScatter
			// 
			this.txtBackScatter.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtBackScatter.InputMask = "-nn.nn dB";
			resources.ApplyResources(this.txtBackScatter, "txtBackScatter");
			this.txtBackScatter.Name = "txtBackScatter";
			// 
			// txtReflThresh
			// 
			this.txtReflThresh.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtReflThresh.InputMask = "-nn.nn dB";
			resources.ApplyResources(this.txtReflThresh, "txtReflThresh");
			this.txtReflThresh.Name = "txtReflThresh";
			// 
			// txtLaunchCable
			// 
			this.txtLaunchCable.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtLaunchCable.InputMask = "nnnn.n {0}";
			resources.ApplyResources(this.txtLaunchCable, "txtLaunchCable");
			this.txtLaunchCable.Name = "txtLaunchCable";
			this.txtLaunchCable.ReadOnly = true;
			// 
			// txtReceiveCable
			// 
			this.txtReceiveCable.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtReceiveCable.InputMask = "nnnn.n {0}";
			resources.ApplyResources(this.txtReceiveCable, "txtReceiveCable");
			this.txtReceiveCable.Name = "txtReceiveCable";
			this.txtReceiveCable.ReadOnly = true;
			// 
			// txtFrontPanelOffset
			// 
			this.txtFrontPanelOffset.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtFrontPanelOffset.InputMask = "nnnn.n {0}";
			resources.ApplyResources(this.txtFrontPanelOffset, "txtFrontPanelOffset");
			this.txtFrontPanelOffset.Name = "txtFrontPanelOffset";
			this.txtFrontPanelOffset.ReadOnly = true;
			// 
			// txtIndex
			// 
			this.txtIndex.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtIndex.InputMask = "1.nnnnnn";
			resources.ApplyResources(this.txtIndex, "txtIndex");
			this.txtIndex.Name = "txtIndex";
			// 
			// txtFiber
			// 
			this.txtFiber.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.String;
			this.txtFiber.InputMask = "nnn";
			resources.ApplyResources(this.txtFiber, "txtFiber");
			this.txtFiber.Name = "txtFiber";
			// 
			// txtOperator2
			// 
			resources.ApplyResources(this.txtOperator2, "txtOperator2");
			this.txtOperator2.Name = "txtOperator2";
			// 
			// lblOperator2
			// 
			resources.ApplyResources(this.lblOperator2, "lblOperator2");
			this.lblOperator2.Name = "lblOperator2";
			// 
			// txtCompany
			// 
			resources.ApplyResources(this.txtCompany, "txtCompany");
			this.txtCompany.Name = "txtCompany";
			// 
			// lblCompany
			// 
			resources.ApplyResources(this.lblCompany, "lblCompany");
			this.lblCompany.Name = "lblCompany";
			// 
			// lblOtdrLoc
			// 
			resources.ApplyResources(this.lblOtdrLoc, "lblOtdrLoc");
			this.lblOtdrLoc.Name = "lblOtdrLoc";
			// 
			// cmbOTDRLocation
			// 
			this.cmbOTDRLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOTDRLocation.FormattingEnabled = true;
			resources.ApplyResources(this.cmbOTDRLocation, "cmbOTDRLocation");
			this.cmbOTDRLocation.Name = "cmbOTDRLocation";
			// 
			// TraceEditDialog
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.cmbOTDRLocation);
			this.Controls.Add(this.lblOtdrLoc);
			this.Controls.Add(this.txtCompany);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.txtOperator2);
			this.Controls.Add(this.lblOperator2);
			this.Controls.Add(this.txtFiber);
			this.Controls.Add(this.txtIndex);
			this.Controls.Add(this.txtFrontPanelOffset);
			this.Controls.Add(this.txtReceiveCable);
			this.Controls.Add(this.txtLaunchCable);
			this.Controls.Add(this.txtReflThresh);
			this.Controls.Add(this.txtBackScatter);
			this.Controls.Add(this.lblReceiveCable);
			this.Controls.Add(this.lblLaunchCable);
			this.Controls.Add(this.lblFrontPanel);
			this.Controls.Add(this.dateTimePickerTrace);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtTraceComment);
			this.Controls.Add(this.txtFarSite);
			this.Controls.Add(this.txtTestSite);
			this.Controls.Add(this.txtTestedBy);
			this.Controls.Add(this.txtCableType);
			this.Controls.Add(this.txtCableID);
			this.Controls.Add(this.txtAverage);
			this.Controls.Add(this.txtDataPoint);
			this.Controls.Add(this.txtRange);
			this.Controls.Add(this.txtPulsewidth);
			this.Controls.Add(this.txtWavelength);
			this.Controls.Add(this.txtNumEvents);
			this.Controls.Add(this.lblTraceComment);
			this.Controls.Add(this.lblFarSite);
			this.Controls.Add(this.lblTestSite);
			this.Controls.Add(this.lblOperator1);
			this.Controls.Add(this.lblCableType);
			this.Controls.Add(this.lblCableID);
			this.Controls.Add(this.lblReflThresh);
			this.Controls.Add(this.lblNumEvents);
			this.Controls.Add(this.lblBackscatter);
			this.Controls.Add(this.lblIndex);
			this.Controls.Add(this.lblAverage);
			this.Controls.Add(this.lblDatapoint);
			this.Controls.Add(this.lblRange);
			this.Controls.Add(this.lblPulsewidth);
			this.Controls.Add(this.lblWavelength);
			this.Controls.Add(this.lblFiber);
			this.Controls.Add(this.lblDate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TraceEditDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TraceEditDialog_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TextBox txtTraceComment;
		private System.Windows.Forms.TextBox txtFarSite;
		private System.Windows.Forms.TextBox txtTestSite;
		private System.Windows.Forms.TextBox txtTestedBy;
		private System.Windows.Forms.TextBox txtCableType;
		private System.Windows.Forms.TextBox txtCableID;
		private System.Windows.Forms.TextBox txtAverage;
		private System.Windows.Forms.TextBox txtDataPoint;
		private System.Windows.Forms.TextBox txtRange;
		private System.Windows.Forms.TextBox txtPulsewidth;
		private System.Windows.Forms.TextBox txtWavelength;
		private System.Windows.Forms.TextBox txtNumEvents;
		private System.Windows.Forms.Label lblTraceComment;
		private System.Windows.Forms.Label lblFarSite;
		private System.Windows.Forms.Label lblTestSite;
		private System.Windows.Forms.Label lblOperator1;
		private System.Windows.Forms.Label lblCableType;
		private System.Windows.Forms.Label lblCableID;
		private System.Windows.Forms.Label lblReflThresh;
		private System.Windows.Forms.Label lblNumEvents;
		private System.Windows.Forms.Label lblBackscatter;
		private System.Windows.Forms.Label lblIndex;
		private System.Windows.Forms.Label lblAverage;
		private System.Windows.Forms.Label lblDatapoint;
		private System.Windows.Forms.Label lblRange;
		private System.Windows.Forms.Label lblPulsewidth;
		private System.Windows.Forms.Label lblWavelength;
		private System.Windows.Forms.Label lblFiber;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.DateTimePicker dateTimePickerTrace;
		private System.Windows.Forms.Label lblFrontPanel;
		private System.Windows.Forms.Label lblLaunchCable;
		private System.Windows.Forms.Label lblReceiveCable;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtBackScatter;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtReflThresh;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtLaunchCable;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtReceiveCable;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtFrontPanelOffset;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtIndex;
		private Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit txtFiber;
		private System.Windows.Forms.TextBox txtOperator2;
		private System.Windows.Forms.Label lblOperator2;
		private System.Windows.Forms.TextBox txtCompany;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.Label lblOtdrLoc;
		private System.Windows.Forms.ComboBox cmbOTDRLocation;
	}
}
