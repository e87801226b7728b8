namespace Jalvinor.TRM.Report.Wizard
{
    partial class WelcomePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomePage));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.welcomeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.titleLabel = new Infragistics.Win.Misc.UltraLabel();
            this.continueLabel = new Infragistics.Win.Misc.UltraLabel();
            this.resultsLabel = new Infragistics.Win.Misc.UltraLabel();
            this.explanationLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.explanationLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.explanationLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.rightPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Sidebar
            // 
            this.Sidebar.BackgroundImage = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Sidebar;
            resources.ApplyResources(this.Sidebar, "Sidebar");
            // 
            // rightPanel
            // 
            this.rightPanel.BackColor = System.Drawing.SystemColors.Control;
            this.rightPanel.Controls.Add(this.explanationLabel3);
            this.rightPanel.Controls.Add(this.explanationLabel2);
            this.rightPanel.Controls.Add(this.explanationLabel1);
            this.rightPanel.Controls.Add(this.resultsLabel);
            this.rightPanel.Controls.Add(this.continueLabel);
            this.rightPanel.Controls.Add(this.titleLabel);
            this.rightPanel.Controls.Add(this.welcomeLabel);
            resources.ApplyResources(this.rightPanel, "rightPanel");
            // 
            // welcomeLabel
            // 
            resources.ApplyResources(this.welcomeLabel, "welcomeLabel");
            this.welcomeLabel.Name = "welcomeLabel";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            resources.ApplyResources(appearance1, "appearance1");
            this.titleLabel.Appearance = appearance1;
            this.titleLabel.Name = "titleLabel";
            // 
            // continueLabel
            // 
            resources.ApplyResources(this.continueLabel, "continueLabel");
            this.continueLabel.Name = "continueLabel";
            // 
            // resultsLabel
            // 
            resources.ApplyResources(this.resultsLabel, "resultsLabel");
            this.resultsLabel.Name = "resultsLabel";
            // 
            // explanationLabel1
            // 
            resources.ApplyResources(this.explanationLabel1, "explanationLabel1");
            this.explanationLabel1.Name = "explanationLabel1";
            // 
            // explanationLabel2
            // 
            resources.ApplyResources(this.explanationLabel2, "explanationLabel2");
            this.explanationLabel2.Name = "explanationLabel2";
            // 
            // explanationLabel3
            // 
            resources.ApplyResources(this.explanationLabel3, "explanationLabel3");
            this.explanationLabel3.Name = "explanationLabel3";
            // 
            // WelcomePage
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "WelcomePage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.WelcomePage_SetActive);
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraLabel welcomeLabel;
        private Infragistics.Win.Misc.UltraLabel titleLabel;
        private Infragistics.Win.Misc.UltraLabel continueLabel;
        private Infragistics.Win.Misc.UltraLabel resultsLabel;
        private Infragistics.Win.Misc.UltraLabel explanationLabel1;
        private Infragistics.Win.Misc.UltraLabel explanationLabel2;
        private Infragistics.Win.Misc.UltraLabel explanationLabel3;
    }
}
