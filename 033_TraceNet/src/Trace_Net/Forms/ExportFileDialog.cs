/*
 * Fixed-size Windows Forms dialog for choosing an image format (JPEG, GIF, Bitmap or PNG) and a
 * width and height, each picked from preset steps of 50 up to 800.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Jalvinor.Windows.Otdr.Controls;

namespace Trace_Net.Forms
{
	public class ExportFileDialog : Form
	{
		private IContainer components;
		private Label lblFormat;
		private ComboBox comboBox1;
		/// <summary>
		/// Width choices are stored as strings, so a selected value must be parsed to get a number.
		/// </summary>
		private DomainUpDown domainUpDown1;
		private Button btnCancel;
		private DomainUpDown domainUpDown2;
		private Button btnExport;
		private Label lblHSize;
		private Label lblWidth;

		private CTraceGraph mGraph;

		public ExportFileDialog()
		{
			InitializeComponent();
		}

		/// <summary>Exports what graph shows; format indexes the format list (0 JPEG, 2 Bitmap).</summary>
		public ExportFileDialog(CTraceGraph graph, int format) : this()
		{
			mGraph = graph;
			comboBox1.SelectedIndex = format;
			domainUpDown1.SelectedIndex = domainUpDown2.SelectedIndex = 7;
		}

        private void btnExport_Click(object sender, EventArgs e)
        {
            int nFormat = comboBox1.SelectedIndex;
            SaveFileDialog dlgSave = new SaveFileDialog();
            dlgSave.Filter = comboBox1.Text + "|*." + new string[] { "jpg", "gif", "bmp", "png" }[nFormat];
            if (dlgSave.ShowDialog(this) != DialogResult.OK)
                return;
            // A graph of its own at the chosen size, so the window's graph keeps its size and zoom
            CTraceGraph oGraph = new CTraceGraph(mGraph.Traces);
            oGraph.DisplayMode = mGraph.DisplayMode;
            oGraph.Size = new Size(int.Parse(domainUpDown1.Text), int.Parse(domainUpDown2.Text));
            using (Bitmap oImage = new Bitmap(oGraph.Width, oGraph.Height))
            {
                oGraph.DrawToBitmap(oImage, oGraph.ClientRectangle);
                oImage.Save(dlgSave.FileName, new ImageFormat[] { ImageFormat.Jpeg, ImageFormat.Gif, ImageFormat.Bmp, ImageFormat.Png }[nFormat]);
            }
            DialogResult = DialogResult.OK;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblFormat = new Label();
			this.comboBox1 = new ComboBox();
			this.domainUpDown1 = new DomainUpDown();
			this.btnCancel = new Button();
			this.domainUpDown2 = new DomainUpDown();
			this.btnExport = new Button();
			this.lblHSize = new Label();
			this.lblWidth = new Label();
			this.SuspendLayout();
			// 
			// lblFormat
			// 
			this.lblFormat.AutoSize = true;
			this.lblFormat.Location = new Point(12, 9);
			this.lblFormat.Name = "lblFormat";
			this.lblFormat.Size = new Size(42, 13);
			this.lblFormat.TabIndex = 11;
			this.lblFormat.Text = "Format:";
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] {
				"JPEG",
				"GIF",
				"Bitmap",
				"PNG"});
			this.comboBox1.Location = new Point(77, 6);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new Size(96, 21);
			this.comboBox1.TabIndex = 10;
			// 
			// domainUpDown1
			// 
			this.domainUpDown1.Items.Add("50");
			this.domainUpDown1.Items.Add("100");
			this.domainUpDown1.Items.Add("150");
			this.domainUpDown1.Items.Add("200");
			this.domainUpDown1.Items.Add("250");
			this.domainUpDown1.Items.Add("300");
			this.domainUpDown1.Items.Add("350");
			this.domainUpDown1.Items.Add("400");
			this.domainUpDown1.Items.Add("450");
			this.domainUpDown1.Items.Add("500");
			this.domainUpDown1.Items.Add("550");
			this.domainUpDown1.Items.Add("600");
			this.domainUpDown1.Items.Add("650");
			this.domainUpDown1.Items.Add("700");
			this.domainUpDown1.Items.Add("750");
			this.domainUpDown1.Items.Add("800");
			this.domainUpDown1.Location = new Point(77, 33);
			this.domainUpDown1.Name = "domainUpDown1";
			this.domainUpDown1.Size = new Size(96, 20);
			this.domainUpDown1.TabIndex = 8;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new Point(98, 85);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// domainUpDown2
			// 
			this.domainUpDown2.Items.Add("50");
			this.domainUpDown2.Items.Add("100");
			this.domainUpDown2.Items.Add("150");
			this.domainUpDown2.Items.Add("200");
			this.domainUpDown2.Items.Add("250");
			this.domainUpDown2.Items.Add("300");
			this.domainUpDown2.Items.Add("350");
			this.domainUpDown2.Items.Add("400");
			this.domainUpDown2.Items.Add("450");
			this.domainUpDown2.Items.Add("500");
			this.domainUpDown2.Items.Add("550");
			this.domainUpDown2.Items.Add("600");
			this.domainUpDown2.Items.Add("650");
			this.domainUpDown2.Items.Add("700");
			this.domainUpDown2.Items.Add("750");
			this.domainUpDown2.Items.Add("800");
			this.domainUpDown2.Location = new Point(77, 59);
			this.domainUpDown2.Name = "domainUpDown2";
			this.domainUpDown2.Size = new Size(96, 20);
			this.domainUpDown2.TabIndex = 9;
			// 
			// btnExport
			// 
			this.btnExport.Location = new Point(12, 85);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new Size(75, 23);
			this.btnExport.TabIndex = 6;
			this.btnExport.Text = "Export";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new EventHandler(this.btnExport_Click);
			// 
			// lblHSize
			// 
			this.lblHSize.AutoSize = true;
			this.lblHSize.Location = new Point(13, 61);
			this.lblHSize.Name = "lblHSize";
			this.lblHSize.Size = new Size(41, 13);
			this.lblHSize.TabIndex = 12;
			this.lblHSize.Text = "Height:";
			// 
			// lblWidth
			// 
			this.lblWidth.AutoSize = true;
			this.lblWidth.Location = new Point(12, 33);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new Size(35, 13);
			this.lblWidth.TabIndex = 13;
			this.lblWidth.Text = "Width";
			// 
			// ExportFileDialog
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(182, 116);
			this.Controls.Add(this.lblWidth);
			this.Controls.Add(this.lblHSize);
			this.Controls.Add(this.lblFormat);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.domainUpDown1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.domainUpDown2);
			this.Controls.Add(this.btnExport);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportFileDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Export File";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
