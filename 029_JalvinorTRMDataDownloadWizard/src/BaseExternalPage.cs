/*
 * Gives external wizard pages a common layout: a stretched sidebar image 153 pixels wide on the
 * left and a right panel filling the rest of the 618 by 347 page.
 */
using System.Windows.Forms;

using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.DataDownload.Wizard
{
	public class BaseExternalPage : ExternalWizardPage
	{
		#region Component Designer generated code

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

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Sidebar
			// 
			this.Sidebar.BackgroundImage = global::Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Sidebar;
			this.Sidebar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Sidebar.Size = new System.Drawing.Size(153, 347);
			// 
			// rightPanel
			// 
			this.rightPanel.Location = new System.Drawing.Point(153, 0);
			this.rightPanel.Size = new System.Drawing.Size(465, 347);
			// 
			// BaseExternalPage
			// 
			this.Name = "BaseExternalPage";
			this.Size = new System.Drawing.Size(618, 347);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Derived pages run this constructor first, so the controls they add to rightPanel go into
		/// a panel that is already sized.
		/// </summary>
		public BaseExternalPage()
		{
			InitializeComponent();
		}
	}
}
