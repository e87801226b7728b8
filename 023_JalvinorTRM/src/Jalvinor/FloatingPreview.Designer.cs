using System;
using System.Windows.Forms;

namespace Jalvinor
{
    partial class FloatingPreview : Form
    {
        #region Object Components

        #region Windows Forms Designer Generated Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FloatingPreview));
            this.SuspendLayout();
            // 
            // FloatingPreview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimizeBox = false;
            this.Name = "FloatingPreview";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion Object Components

        private System.ComponentModel.IContainer components = null;

    }
}
