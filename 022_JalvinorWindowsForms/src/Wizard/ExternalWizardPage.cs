/*
 * A wizard page for the first and last steps: a Sidebar picture down the left and rightPanel, to
 * which the page adds its controls, filling the rest.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class ExternalWizardPage : WizardPage
	{
		protected Panel Sidebar;
		protected Panel rightPanel;

		public ExternalWizardPage()
		{
			this.Sidebar = new Panel();
			this.rightPanel = new Panel();
			this.SuspendLayout();
			this.Sidebar.BackColor = SystemColors.Window;
			this.Sidebar.BackgroundImageLayout = ImageLayout.Stretch;
			this.Sidebar.Dock = DockStyle.Left;
			this.Sidebar.Name = "Sidebar";
			this.Sidebar.Size = new Size(164, 347);
			this.rightPanel.Dock = DockStyle.Fill;
			this.rightPanel.Name = "rightPanel";
			this.Controls.Add(this.rightPanel);
			this.Controls.Add(this.Sidebar);
			this.Name = "ExternalWizardPage";
			this.Size = new Size(618, 347);
			this.ResumeLayout(false);
		}
	}
}
