/*
 * Lets the user pick one report template from a scrolling grid of square preview boxes laid out
 * two per row. The caller fills the grid with SetTemplates, may preset SelectedTemplate by name,
 * and after OK reads SelectedTemplate back. Loading happens in two steps: the boxes are built and
 * laid out at once, and 200 ms after the form loads the timer marks them all loaded and selects
 * the box whose name matches the preset. Mouse clicks, arrow keys and resizing all work on the
 * shared lTemplates list, whose order gives each box's Index.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Jalvinor.TRM.Report.Wizard
{
	public partial class SelectTemplateDialog : Form
	{
		#region Fields (3) 

		/// <summary>
		/// Keeps this resource text, or whatever the caller preset, when OK is pressed with no box
		/// selected.
		/// </summary>
		private string selectedTemplate = Properties.Resources.No_template_selected;
		/// <summary>
		/// Boxes in display order; a box's position in this list equals its Index and decides its
		/// grid cell.
		/// </summary>
		private List<PreviewChoiceBox> lTemplates = new List<PreviewChoiceBox>() ;
		#endregion Fields 

		#region Constructors (1) 

		public SelectTemplateDialog()
		{
			InitializeComponent();
			return ;
		}

		#endregion Constructors 

		#region Properties (3) 

		[Category("Template")]
		public string SelectedTemplate
		{
			get { return selectedTemplate; }
			set { selectedTemplate = value; }
		}

		[Category("Template")]
		public int TemplateCount
		{
			// Counts only preview boxes, not the instruction label that also lives in
			// TemplatePanel.
			get { return lTemplates.Count; }
		}

		[Category("Template")]
		public string Instructions
		{
			set { this.InstructionLabel.Text = value; }
		}

		#endregion Properties 

		#region Methods (14) 


		// Private Methods (13) 

		private void LayoutTemplates()
		{
			// Boxes are square, two per row, and together 30 pixels narrower than the panel.
			// Controls.Count > 1 means at least one box sits beside the instruction label. For
			// example, a 430-pixel panel gives (430 - 30) / 2 = 200, so index 3 lands in column 1,
			// row 1: Left 200, Top 200 + shiftY.
			int parentWidth = this.TemplatePanel.Width;
			int templateWidth = parentWidth - 30;
			if (this.TemplatePanel.Controls.Count > 1)
			{
				templateWidth = templateWidth / 2;
			}
			int col = 0;
			int row = 0;
			// Rows start 10 pixels below the instruction label.
			int shiftY = this.InstructionLabel.Top + this.InstructionLabel.Height + 10;
			for(int index = 0; index < lTemplates.Count; index++)
			{
				PreviewChoiceBox pcb = lTemplates[index];
				pcb.Top = row * templateWidth + shiftY;
				pcb.Left = col * templateWidth;
				pcb.Width = templateWidth;
				pcb.Height = templateWidth;
				col++;
				if ( col > 1 )
				{
					col = 0;
					row++;
				}
			}
			return;
		}

		public void SetTemplates( string [] templates, DataSelectionPage dsp )
		{
			Cursor saveCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// Removes the previous set from the panel before clearing the list, so repeated
				// calls leave no old boxes behind.
				for ( int index = 0; index < lTemplates.Count; index++ )
				{
					this.TemplatePanel.Controls.Remove(lTemplates[index]);
					lTemplates[index].Dispose();
				}
				lTemplates.Clear();
				for(int index = 0; index < templates.Length; index++)
				{
					PreviewChoiceBox pcb = new PreviewChoiceBox();
					pcb.Name = Jalvinor.TRM.AppSettings.TRMRegistry.GetCultureTemplate(templates[index]);
					// Index ties the box back to its list slot for the click handlers.
					pcb.Index = index;
					pcb.Click += new EventHandler(previewChoiceBox_Click);
					pcb.DoubleClick += new EventHandler(previewChoiceBox_DoubleClick);
					// The box joins the panel before LayoutTemplates runs, so the two-column width
					// check counts it.
					TemplatePanel.Controls.Add(pcb);
					lTemplates.Add(pcb);
					pcb.AddTemplate(dsp);
					pcb.AllowZoom = false;
					pcb.FitControl();
				}
				LayoutTemplates();
			}
			finally
			{
				// Restored even if building a box throws.
				this.Cursor = saveCursor;
			}
			return;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Controls[0] is the instruction label added by InitializeComponent, so this scrolls
			// the panel back to its top.
			this.TemplatePanel.ScrollControlIntoView(this.TemplatePanel.Controls[0]);
			base.OnClosing(e);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The arrow keys follow the two-column grid: Left and Right step by one, Up and Down
			// by a row of two, and all of them wrap around. With five boxes and box 3 selected,
			// Down gives 4 (3 is not below 5 - 2 but is below 5 - 1), and Down again gives 0.
			if ( this.lTemplates.Count > 0 )
			{
				int selectedTemplate = this.GetSelectedTemplate();
				// With nothing selected, moves start from the first box.
				if ( selectedTemplate < 0 ) { selectedTemplate = 0; }
				switch(keyData)
				{
					case Keys.Right:
						if ( selectedTemplate < this.lTemplates.Count - 1 )
						{
							selectedTemplate++;
						}
						else
						{
							selectedTemplate = 0;
						}
						break;

					case Keys.Left:
						if ( selectedTemplate > 0 )
						{
							selectedTemplate--;
						}
						else
						{
							selectedTemplate = this.lTemplates.Count - 1;
						}
						break;

					case Keys.Up:
						if ( selectedTemplate > 1 )
						{
							selectedTemplate -= 2;
						}
						else if ( selectedTemplate > 0 )
						{
							selectedTemplate--;
						}
						else
						{
							selectedTemplate = this.lTemplates.Count - 1;
						}
						break;

					case Keys.Down:
						if ( selectedTemplate < this.lTemplates.Count - 2 )
						{
							selectedTemplate += 2;
						}
						else if ( selectedTemplate < this.lTemplates.Count - 1 )
						{
							selectedTemplate++;
						}
						else
						{
							selectedTemplate = 0;
						}
						break;
				}

				// Runs for every key, so any key press selects the first box when none is
				// selected; the key is still passed on to the base handler.
				this.SelectTemplate(selectedTemplate, "");
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void SelectTemplate(int nSelectedTemplate, string sName)
		{
			for(int index = 0; index < lTemplates.Count; index++)
			{
				PreviewChoiceBox pcb = lTemplates[index];
				// A box is chosen by position or by name; the timer passes -1 so that only the
				// name matches.
				if(index == nSelectedTemplate || pcb.Name.CompareTo(sName) == 0)
				{
					pcb.SetSelected();
					this.TemplatePanel.ScrollControlIntoView(pcb);
				}
				else
				{
					pcb.SetUnselected();
				}
			}
			return;
		}

		/// <summary>
		/// Returns the position of the first selected box, or -1 when none is selected.
		/// </summary>
		private int GetSelectedTemplate()
		{
			for ( int index = 0; index < lTemplates.Count; index++ )
			{
				PreviewChoiceBox pcb = lTemplates[index];
				if ( pcb.Selected )
				{
					return index;
				}
			}
			return -1 ;
		}

		private void SelectTemplateDialog_Load(object sender, EventArgs e)
		{
			// Starts the timer whose single tick finishes loading the previews.
			this.timer1.Enabled = true;
		}

		private void OKBtn_Click(object sender, EventArgs e)
		{
			// If several boxes are selected the last one wins; if none is, SelectedTemplate keeps
			// its previous value.
			for ( int index = 0; index < lTemplates.Count; index++ )
			{
				PreviewChoiceBox pcb = lTemplates[index];
				if ( pcb.Selected )
				{
					this.SelectedTemplate = pcb.Name;
				}
			}
			this.DialogResult = DialogResult.OK;
		}

		private void CancelBtn_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void TemplatePanel_Resize(object sender, EventArgs e)
		{
			PreviewChoiceBox pcb;
			this.LayoutTemplates();
			if ( this.WindowState == FormWindowState.Maximized )
			{
				// Turning AutoScroll off and back on resets the panel's scrolling for the resized
				// boxes before the selected box is scrolled into view.
				this.TemplatePanel.AutoScroll = false;
				this.TemplatePanel.AutoScroll = true;
				for(int index = 0; index < lTemplates.Count; index++)
				{
					pcb = lTemplates[index];
					if(pcb.Selected)
					{
						this.TemplatePanel.ScrollControlIntoView(pcb);
						break;
					}
				}
			}
			return;
		}

		private void previewChoiceBox_Click(object sender, EventArgs e)
		{
			PreviewChoiceBox Selected = (PreviewChoiceBox)sender;
			// Only the other boxes are cleared; the clicked box's own state is not changed here.
			for(int index = 0; index < lTemplates.Count; index++)
			{
				if(Selected.Index != index)
				{
					lTemplates[index].SetUnselected() ;
				}
			}

			return;
		}

		private void previewChoiceBox_DoubleClick(object sender, EventArgs e)
		{
			PreviewChoiceBox Selected = (PreviewChoiceBox)sender;
			for(int index = 0; index < lTemplates.Count; index++)
			{
				if(Selected.Index != index)
				{
					lTemplates[index].SetUnselected() ;
				}
			}
			// Accepts through OKBtn_Click, which sets DialogResult and so closes the modal dialog
			// with the double-clicked choice.
			this.OKBtn_Click(null, null);

			return;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			//	Lazy load templates
			this.timer1.Enabled = false;
			// Runs only once, because the timer is switched off just above before the boxes are
			// marked loaded.
			for ( int index = 0; index < lTemplates.Count; index++ )
			{
				PreviewChoiceBox pcb = lTemplates[index];
				pcb.Loaded = true;
			}
			// Selects the box whose Name matches the preset SelectedTemplate; with no match, every
			// box is left unselected.
			this.SelectTemplate(-1, this.selectedTemplate);
		}

		#endregion Methods 
	}
}
