/*
 * Base page for the wizard's internal steps that fixes the banner colours. The designer setup
 * first paints the banner with the system gradient caption colour. The constructor then replaces
 * its back and fore colours with defaults from TRMRegistry.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Jalvinor.Windows.Forms.Wizard;
using System.Drawing;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.TRM.Report.Wizard
{
    public class BaseInternalPage : InternalWizardPage
    {
        private System.ComponentModel.IContainer components = null;

        public BaseInternalPage() :base()
        {
            InitializeComponent();
            // Runs after InitializeComponent so these defaults override the designer's BackColor.
            // The designer's BackgroundColor is not changed.
            this.Banner.BackColor = TRMRegistry.DEFAULT_BANNER_BACKGROUND;
            this.Banner.ForeColor = TRMRegistry.DEFAULT_BANNER_FOREGROUND;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows image in a logo box and disposes the logo it replaces, which frees that logo's file.
        /// </summary>
        protected static void SetLogoImage(Infragistics.Win.UltraWinEditors.UltraPictureBox logoBox, Image image)
        {
            Image oldImage = logoBox.Image as Image;
            logoBox.Image = image;
            if (oldImage != null && oldImage != image)
                oldImage.Dispose();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Banner.BackgroundColor = System.Drawing.SystemColors.GradientActiveCaption;
            // 
            // BaseInternalPage
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "BaseInternalPage";
            this.ResumeLayout(false);
        }
    }
}
