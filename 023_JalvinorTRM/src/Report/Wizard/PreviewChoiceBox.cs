/*
 * Shows one report template as a clickable thumbnail. AddTemplate takes the template path from the
 * control's Name, fills the embedded preview with jobs from a DataSelectionPage, and uses the
 * template's description and help text for the label and tooltip. When a GIF with the same base
 * name sits beside the template, the preview renders a sample template that displays that image
 * instead. Clicks, double clicks and focus on any child control are raised as this control's own
 * events and mark it selected, so a parent can track which box the user chose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.TRMPreview;

namespace Jalvinor.TRM.Report.Wizard
{
	/// <summary>
	/// Summary description for PreviewChoiceBox.
	/// </summary>
	public class PreviewChoiceBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The designer for this control.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This holds the preview box.
		/// </summary>
		public Infragistics.Win.Misc.UltraGroupBox PreviewBox;

		/// <summary>
		/// Points to the preview control on the form.
		/// </summary>
		public Jalvinor.TRM.TRMPreview.TRMPreviewCtl trmPreview;

		/// <summary>
		/// This is the template file (display) name.
		/// </summary>
		public Infragistics.Win.Misc.UltraLabel TemplateFile;

        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ToolTipMgr;
        private System.Windows.Forms.Panel tooltipPanel;

		/// <summary>
		/// Starts as the template file's base name and is replaced by the template's Description
		/// when that is non-empty.
		/// </summary>
		private string displayName;
		/// <summary>
		/// Set from Name in AddTemplate, then switched to the SampleImage.xml path when a GIF
		/// stands in for the template.
		/// </summary>
		private string fullPathFileName;
		private bool isSelected;
        /// <summary>
        /// Stays -1 until a caller assigns Index; nothing inside this control reads it.
        /// </summary>
        private int nIndex = -1;
        /// <summary>
        /// Gates PreviewBox_Enter, so focus only selects the box after the owner sets Loaded.
        /// </summary>
        private bool bLoaded = false;

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewChoiceBox));
            this.PreviewBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.TemplateFile = new Infragistics.Win.Misc.UltraLabel();
            this.trmPreview = new Jalvinor.TRM.TRMPreview.TRMPreviewCtl();
            this.tooltipPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewBox)).BeginInit();
            this.PreviewBox.SuspendLayout();
            this.ToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.SuspendLayout();
            // 
            // PreviewBox
            // 
            this.PreviewBox.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.LabeledButtonBorder;
            this.PreviewBox.Controls.Add(this.TemplateFile);
            this.PreviewBox.Controls.Add(this.trmPreview);
            this.PreviewBox.Controls.Add(this.tooltipPanel);
            resources.ApplyResources(this.PreviewBox, "PreviewBox");
            this.PreviewBox.Name = "PreviewBox";
            this.PreviewBox.DoubleClick += new System.EventHandler(this.PreviewBox_DoubleClick);
            this.PreviewBox.Click += new System.EventHandler(this.PreviewBox_Click);
            this.PreviewBox.Resize += new System.EventHandler(this.PreviewBox_Resize);
            this.PreviewBox.Enter += new System.EventHandler(this.PreviewBox_Enter);
            // 
            // TemplateFile
            // 
            resources.ApplyResources(this.TemplateFile, "TemplateFile");
            this.TemplateFile.Name = "TemplateFile";
            this.TemplateFile.DoubleClick += new System.EventHandler(this.PreviewBox_DoubleClick);
            this.TemplateFile.Click += new System.EventHandler(this.PreviewBox_Click);
            // 
            // trmPreview
            // 
            this.trmPreview.AllowZoom = false;
            this.trmPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.trmPreview.ButtonStyle = Jalvinor.TRM.TRMPreview.TRMPreviewCtl.eButtonStyles.Themed;
            resources.ApplyResources(this.trmPreview, "trmPreview");
            this.trmPreview.Name = "trmPreview";
            this.trmPreview.ShowScrollbars = false;
            this.trmPreview.Tag = "";
            this.trmPreview.DoubleClick += new System.EventHandler(this.PreviewBox_DoubleClick);
            this.trmPreview.Click += new System.EventHandler(this.PreviewBox_Click);
            // 
            // tooltipPanel
            // 
            this.tooltipPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tooltipPanel, "tooltipPanel");
            this.tooltipPanel.Name = "tooltipPanel";
            this.tooltipPanel.Click += new System.EventHandler(this.PreviewBox_Click);
            // 
            // ToolTipMgr
            // 
            this.ToolTipMgr.ContainingControl = this;
            this.ToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.BeveledWithIcon;
            // 
            // PreviewChoiceBox
            // 
            this.Controls.Add(this.PreviewBox);
            this.Name = "PreviewChoiceBox";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.PreviewBox)).EndInit();
            this.PreviewBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The size of the preview area.
		/// </summary>
		[Category("Template")]
		public System.Drawing.Size PreviewSize
		{
			get { return PreviewBox.Size; }
		}

		/// <summary>
		/// The name of the template file.
		/// </summary>
		[Category("Template")]
		public string DisplayName
		{
			get { return displayName; }
		}

		/// <summary>
		/// The full path name of the template file.
		/// </summary>
		[Category("Template")]
		public string FullPathName
		{
			get { return fullPathFileName; }
		}

		/// <summary>
		/// Whether this control is selected or not.
		/// </summary>
		[Category("Template")]
		public bool Selected
		{
			get { return isSelected; }
			// Sets only the flag; the border and colours change only through SetSelected and
			// SetUnselected.
			set { isSelected = value; }
		}

        public bool Loaded
        {
            get { return bLoaded; }
            set { bLoaded = value; }
        }

        public int Index
        {
            get { return nIndex; }
            set { nIndex = value; }
        }

        /// <summary>
        /// Construct a blank preview box.
        /// </summary>
        public PreviewChoiceBox()
        {
            InitializeComponent();

            this.isSelected = false;
        }

        /// <summary>
        /// Load a template.
        /// </summary>
        /// <param name="dsp">The data selection page whose data is used to preview the template.</param>
        public void AddTemplate(DataSelectionPage dsp)
        {
            // Name must hold the template path before this call. For example, Name
            // "Templates\Cover.xml" gives the image path "Templates\Cover.gif" and the display
            // name "Cover".
            this.fullPathFileName = this.Name;
            string sImageFile = Path.Combine(Path.GetDirectoryName(this.fullPathFileName),
                Path.GetFileNameWithoutExtension(this.fullPathFileName)) + ".gif";
            // When the image exists, jobs are not loaded and the template's pages are not
            // processed. The template is then loaded only to read its description and help text
            // before the sample template replaces it.
            bool bImageFileExists = File.Exists(sImageFile);
            // Tag keeps the original template path even after fullPathFileName switches to the
            // sample template below.
            this.TemplateFile.Tag = this.fullPathFileName;
            this.displayName = Path.GetFileNameWithoutExtension(this.fullPathFileName);
            this.TemplateFile.Text = this.displayName;

            if (File.Exists(fullPathFileName))
            {
                if (!(bImageFileExists))
                {   // add the jobs
                    // The preview shares the data selection preview's user data and the global
                    // settings, and starts from an empty job reference list.
                    trmPreview.Document.UserData = dsp.Selection.Preview.Document.UserData;
                    trmPreview.Document.Settings = AppSettings.SettingsBase.Data;
                    this.trmPreview.Document.JobDataReference.Clear();
                    trmPreview.Document.LastSelectedItem = dsp.Selection.Results.ActiveItem;
                    // Jobs come from the first non-empty source: the files explicitly chosen in
                    // the selection control, then the files under the active tree item, then every
                    // file in the results tree. When all three are empty, no jobs are loaded.
                    if (dsp.Selection.Files.Count > 0)
                    {
                        trmPreview.Document.LoadJobs(dsp.Selection.Files);
                    }
                    else if (dsp.Selection.Results.ActiveItem.Files.Count > 0)
                    {
                        trmPreview.Document.LoadJobs(dsp.Selection.Results.ActiveItem.Files);
                    }
                    else if (dsp.Selection.Results.Files.Count > 0)
                    {
                        trmPreview.Document.LoadJobs(dsp.Selection.Results.Files);
                    }
                }
                // ProcessPages is skipped when the document's DisableRefresh is set or when the
                // GIF will replace this template.
                this.trmPreview.Document.Templates.Add(this.fullPathFileName);
                this.trmPreview.Document.LoadPages();
                if (!this.trmPreview.Document.DisableRefresh && !(bImageFileExists
                    )) this.trmPreview.Document.ProcessPages(false, true, false);
                this.trmPreview.Document.CurrentPage = 0;
                // A non-empty template description replaces the file base name in both the label
                // and DisplayName.
                if (this.trmPreview.Document.Description.Length > 0)
                {
                    this.TemplateFile.Text = this.displayName = this.trmPreview.Document.Description;
                }
                if (this.trmPreview.Document.HelpText != "")
                {
                    string sToolTip = this.trmPreview.Document.HelpText;
                    // Help text holds line breaks as literal two-character sequences: backslash-r
                    // is removed and backslash-n becomes a real newline, so text stored as
                    // First\r\nSecond shows as two lines.
                    sToolTip = sToolTip.Replace("\\r", "");
                    sToolTip = sToolTip.Replace("\\n", "\n");

                    Infragistics.Win.UltraWinToolTip.UltraToolTipInfo tipInfo;
                    tipInfo = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(sToolTip
                        , Infragistics.Win.ToolTipImage.Information, "", Infragistics.Win.DefaultableBoolean.True);
                    // The same tooltip is attached to the label, the transparent panel, the box
                    // itself and the preview, so it appears wherever the pointer rests over the
                    // thumbnail.
                    this.ToolTipMgr.SetUltraToolTip(this.TemplateFile, tipInfo);
                    this.ToolTipMgr.SetUltraToolTip(this.tooltipPanel, tipInfo);
                    this.ToolTipMgr.SetUltraToolTip(this, tipInfo);
                    this.ToolTipMgr.SetUltraToolTip(this.trmPreview, tipInfo);
                }
                if (bImageFileExists)
                {
                    // The real template is removed and SampleImage.xml from the template folder is
                    // rendered, with its SampleImage user value set to the GIF path. From here on
                    // FullPathName reports the sample template's path, while TemplateFile.Tag
                    // still holds the original. If SampleImage.xml does not exist, the preview is
                    // left with no template.
                    this.trmPreview.Document.Templates.Clear();
                    this.fullPathFileName = System.IO.Path.Combine(TRMRegistry.TemplatePath
                        , "SampleImage.xml");
                    if (System.IO.File.Exists(this.fullPathFileName))
                    {
                        this.trmPreview.Document.Templates.Add(this.fullPathFileName);
                        this.trmPreview.Document.LoadPages();
                        this.trmPreview.Document.SetUserValue("SampleImage", sImageFile);
                        if (!this.trmPreview.Document.DisableRefresh) this.trmPreview.Document.ProcessPages(false, true, false);
                        this.trmPreview.Document.CurrentPage = 0;
                    }
                }
            }
            else
            {
                // A missing template only produces a warning: the label still shows the base name
                // and no template is loaded.
                MessageBox.Show(string.Format(Wizard.Properties.Resources.Template_not_found
                    , this.fullPathFileName), Wizard.Properties.Resources.Error
                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

		/// <summary>
		/// Set this control as selected.
		/// </summary>
		public void SetSelected()
		{
			// Visual state and isSelected change together here and in SetUnselected. No other box
			// is touched, so deselecting the rest is up to the caller.
			this.PreviewBox.BorderStyle = (Infragistics.Win.Misc.GroupBoxBorderStyle)10;

			this.PreviewBox.ContentAreaAppearance.BackColor = SystemColors.ControlDark;
			this.TemplateFile.Appearance.BackColor = SystemColors.ControlDark;
			this.isSelected = true;
		}
		
		/// <summary>
		/// Set this control as not selected.
		/// </summary>
		public void SetUnselected()
		{
			this.PreviewBox.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Raised;

			this.PreviewBox.ContentAreaAppearance.BackColor = SystemColors.Control;
			this.TemplateFile.Appearance.BackColor = SystemColors.Control;
			this.isSelected = false;
		}

        /// <summary>
        /// The preview control can be zoomed.
        /// </summary>
        public bool AllowZoom
        {
            get { return trmPreview.AllowZoom; }
            set { trmPreview.AllowZoom = value; }
        }

        #region Internal functions

		/// <summary>
		/// Clear the wizard of all templates.
		/// </summary>
		internal void Clear()
		{
			// Clears the templates and the flag but keeps the current border and colours; only
			// SetUnselected resets the look.
			this.trmPreview.Document.Templates.Clear();
			this.isSelected = false;
		}

		/// <summary>
		/// Fit the preview control to the page.
		/// </summary>
		internal void FitControl()
		{
			this.trmPreview.SetZoom(TRMPreviewCtl.eZoomLevel.Fit);
		}
        #endregion

        #region Overrides

        /// <summary>
        /// Fired when the control is painted.  We show the child controls.
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Shows the label, preview and group box on every paint, so any of them hidden
            // elsewhere reappears at the next repaint.
            base.OnPaint(pe);

            this.TemplateFile.Show();
            this.trmPreview.Show();
            this.PreviewBox.Show();
        }
        protected void PreviewBox_Click(object sender, EventArgs e)
        {
            // OnClick is raised first, so a parent's Click handlers run while Selected still holds
            // its previous value. This box becomes selected only after they return.
            this.OnClick(e);

            SetSelected();
        }

        /// <summary>
        /// Fired when the double click event is fired.  We pass the event to the parent.  We also set the control as selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewBox_DoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);

            SetSelected();
        }

        /// <summary>
        /// Fired when the preview box is resized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewBox_Resize(object sender, EventArgs e)
        {
            // The preview fills the height below the label minus a 20-pixel margin, takes a width
            // of height × 8.5/11 and is centred horizontally. For example, a 400×300 box with the
            // label at top 5 and height 20 gives height 300−25−20 = 255, width (int)(255×8.5/11) =
            // 197, top 35 and left 200−98 = 102, leaving 10 pixels above and below.
            int nHeight = this.PreviewBox.Height - (this.TemplateFile.Top + this.TemplateFile.Height) - 20;
            int nWidth = (int)((float)nHeight * 8.5 / 11.0);

            this.trmPreview.Top = this.TemplateFile.Top + this.TemplateFile.Height + 10;
            this.trmPreview.Left = this.PreviewBox.Width / 2 - nWidth / 2;
            this.trmPreview.Width = nWidth;
            this.trmPreview.Height = nHeight;
        }
        #endregion Overrides

        private void PreviewBox_Enter(object sender, EventArgs e)
        {
            // Before the owner sets Loaded, focus entering the box neither raises Click nor marks
            // it selected.
            if (this.Loaded)
            {
                this.OnClick(e);

                SetSelected();
            }
        }
    }
}
