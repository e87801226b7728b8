/*
 * Lets the user pick the report language. The list starts with en-US, adds every specific culture
 * found among the application's satellite resource assemblies, and draws each entry by its native
 * name. On OK the chosen culture name is stored under the ReportCulture setting. The list is
 * filled once, in the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM
{
	#region Class UpdateLanguageDialog
	/// <summary>
	/// Dialog box for allowing choice of languages.
	/// </summary>
	public partial class UpdateLanguageDialog : System.Windows.Forms.Form
	{
		private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private ListBox listReportLangs;
        private Label label2;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public UpdateLanguageDialog()
		{
			// call method to create the designer-generated components for this dialog box.
			this.InitializeComponent();

            this.UpdateLanguages();
		}

        private void listReportLangs_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An owner-drawn list passes Index -1 when it has no items. Items are CultureInfo
            // objects, and each one's NativeName is drawn at the item's top-left in its foreground
            // colour.
            if (e.Index >= 0)
            {
                string sNativeName = ((CultureInfo)this.listReportLangs.Items[e.Index]).NativeName;
                e.DrawBackground();
                using (Brush myBrush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(sNativeName, e.Font, myBrush, new PointF(e.Bounds.X, e.Bounds.Y));
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With nothing selected the setting is left unchanged, and the OK button's
            // DialogResult closes the dialog either way. The setting is written only when the
            // chosen name, such as "de-DE", differs from the stored one.
            if (this.listReportLangs.SelectedIndex > -1)
            {
                string setting = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("ReportCulture");
                if (setting != ((CultureInfo)this.listReportLangs.Items[this.listReportLangs.SelectedIndex]).Name)
                {
                    Jalvinor.TRM.AppSettings.SettingsBase.SetItem("ReportCulture", ((CultureInfo)this.listReportLangs.Items[this.listReportLangs.SelectedIndex]).Name);
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        private void listAvailableLangs_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void listReportLangs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Repaints the whole form, including the owner-drawn list items, on each selection
            // change.
            this.Refresh();
        }

        private void UpdateLanguages()
        {
            // en-US is always listed first without needing a satellite. A satellite folder for
            // en-US would add it a second time, since no duplicate check is made.
            this.listReportLangs.Items.Add(new CultureInfo("en-US"));

            DirectoryInfo baseDir = new DirectoryInfo(Application.StartupPath);
            string assemblyFileName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            foreach (DirectoryInfo di in baseDir.GetDirectories())
            {
                // Each immediate subfolder of the startup folder is searched for "<exe
                // name>.resources.dll", for example "App.resources.dll" for App.exe. Neutral
                // cultures such as "de" are skipped, so only region-specific ones like "de-DE" are
                // offered. Any file that fails to load or names an unknown culture is skipped
                // silently.
                foreach (FileInfo fi in di.GetFiles(assemblyFileName + ".resources.dll"))
                {
                    try
                    {
                        CultureInfo ci = new CultureInfo(FindCultureFromAssembly(fi.FullName));
                        if (!ci.IsNeutralCulture) this.listReportLangs.Items.Add(ci);
                    }
                    catch
                    {   }
                }
            }
        }

        private static string FindCultureFromAssembly(string sAssemblyPath)
        {
            // Load assembly.
            System.Reflection.Assembly assy =
                System.Reflection.Assembly.LoadFile(sAssemblyPath);
            // Make a note of its full name.
            string fullName = assy.FullName;
            // FullName is split on commas, and the part beginning with "Culture" is trimmed and
            // stripped of "Culture=", so " Culture=fr-FR" yields "fr-FR". If several parts match,
            // the last one wins.
            string[] nameParts = fullName.Split(',');
            string culture = string.Empty;
            foreach (string namePart in nameParts)
            {
                if (namePart.Trim().StartsWith("Culture"))
                {
                    culture = namePart.Trim().Replace("Culture=", string.Empty);
                }
            }
            return culture;
        }

		#region Windows Form Designer generated code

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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateLanguageDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.listReportLangs = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // listReportLangs
            // 
            resources.ApplyResources(this.listReportLangs, "listReportLangs");
            this.listReportLangs.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listReportLangs.FormattingEnabled = true;
            this.listReportLangs.Name = "listReportLangs";
            this.listReportLangs.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listReportLangs_DrawItem);
            this.listReportLangs.SelectedIndexChanged += new System.EventHandler(this.listReportLangs_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // UpdateLanguageDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listReportLangs);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateLanguageDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
	#endregion
}
