namespace Jalvinor.TRM.DataDownload.Wizard
{
    partial class SetupOPM5Page
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupOPM5Page));
            this.gbOPM5Instructions = new Infragistics.Win.Misc.UltraGroupBox();
            this.lInstructions = new Infragistics.Win.Misc.UltraLabel();
            this.pbOPM5 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.gbOPM5Instructions)).BeginInit();
            this.gbOPM5Instructions.SuspendLayout();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = Properties.Resources.Setup_OPM5;
            this.Banner.UseWaitCursor = true;
            //
            //gbOPM5Instructions
            //
            this.gbOPM5Instructions.Controls.Add(this.lInstructions);
            this.gbOPM5Instructions.Controls.Add(this.pbOPM5);
            resources.ApplyResources(this.gbOPM5Instructions, "gbOPM5Instructions");
            this.gbOPM5Instructions.Name = "gbOPM5Instructions";
            //
            // lInstructions
            //
            resources.ApplyResources(this.lInstructions, "lInstructions");
            this.lInstructions.Name = "lInstructions";
            //
            // pbOPM5
            //
            this.pbOPM5.BorderShadowColor = System.Drawing.Color.Empty;
            this.pbOPM5.Image = ((object)(resources.GetObject("pbOPM5.Image")));
            resources.ApplyResources(this.pbOPM5, "pbOPM5");
            this.pbOPM5.Name = "pbOPM5";
            // 
            // SetupOPM5Page
            // 
            this.Controls.Add(this.gbOPM5Instructions);
            this.Name = "SetupOPM5Page";
            this.Controls.SetChildIndex(this.gbOPM5Instructions, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gbOPM5Instructions)).EndInit();
            this.gbOPM5Instructions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private Infragistics.Win.Misc.UltraGroupBox gbOPM5Instructions;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox pbOPM5;
        private Infragistics.Win.Misc.UltraLabel lInstructions;
    }
}
