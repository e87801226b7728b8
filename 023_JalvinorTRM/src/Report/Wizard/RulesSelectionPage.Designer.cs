namespace Jalvinor.TRM.Report.Wizard
{
    partial class RulesSelectionPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RulesSelectionPage));
            this.rulesSelection1 = new Jalvinor.TRM.RulesSelection.RulesSelection();
            this.SuspendLayout();
            // 
            // Banner
            // 
            resources.ApplyResources(this.Banner, "Banner");
            this.Banner.Subtitle = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Select_Cable;
            this.Banner.Title = global::Jalvinor.TRM.Report.Wizard.Properties.Resources.Rules_Selection;
            // 
            // rulesSelection1
            // 
            resources.ApplyResources(this.rulesSelection1, "rulesSelection1");
            this.rulesSelection1.DataChanged = false;
            this.rulesSelection1.Name = "rulesSelection1";
            // 
            // RulesSelectionPage
            // 
            this.Controls.Add(this.rulesSelection1);
            this.Name = "RulesSelectionPage";
            resources.ApplyResources(this, "$this");
            this.WizardBack += new Jalvinor.Windows.Forms.Wizard.WizardPageEventHandler(this.RulesSelectionPage_WizardBack);
            this.WizardNext += new Jalvinor.Windows.Forms.Wizard.WizardPageEventHandler(this.RulesSelectionPage_WizardNext);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.RulesSelectionPage_SetActive);
            this.Controls.SetChildIndex(this.rulesSelection1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private Jalvinor.TRM.RulesSelection.RulesSelection rulesSelection1;
    }
}
