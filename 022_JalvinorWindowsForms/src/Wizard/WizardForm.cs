/*
 * Form that steps through WizardPages with Back, Next, Finish and Cancel buttons. The pages sit
 * in pagePanel in the order they were added to Pages and only the active one is visible. Unless a
 * page has been activated by the time the form has loaded, the first page added is shown.
 * Next calls the page's OnWizardNext and, unless the page cancels, shows the next page in Pages
 * whose DisplayPage is true; the page left behind goes on a history stack. Back calls OnWizardBack
 * and returns to the most recent page in the history that still displays, or else to the nearest
 * earlier page in Pages that does. Showing a page raises its SetActive. Finish calls
 * OnWizardFinish and closes with DialogResult.OK unless cancelled; Cancel closes with
 * DialogResult.Cancel. NextPage and PrevPage take the same path as the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms.Wizard
{
	public class WizardForm : Form
	{
		protected Button backButton;
		protected Button nextButton;
		protected Button finishButton;
		protected Button cancelButton;
		protected Label etchedLine;
		protected Panel buttonPanel;
		protected Panel pagePanel;

		private readonly WizardPageCollection moPages;
		private readonly Stack<WizardPage> moHistory = new Stack<WizardPage>();
		private WizardPage moActivePage;

		public WizardForm()
		{
			InitializeComponent();
			moPages = new WizardPageCollection(this);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.backButton = new Button();
			this.nextButton = new Button();
			this.finishButton = new Button();
			this.cancelButton = new Button();
			this.etchedLine = new Label();
			this.buttonPanel = new Panel();
			this.pagePanel = new Panel();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// backButton
			// 
			this.backButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.backButton.Location = new Point(288, 13);
			this.backButton.Name = "backButton";
			this.backButton.Size = new Size(75, 23);
			this.backButton.TabIndex = 0;
			this.backButton.Text = "< &Back";
			this.backButton.Click += new EventHandler(this.backButton_Click);
			// 
			// nextButton
			// 
			this.nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.nextButton.Location = new Point(363, 13);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new Size(75, 23);
			this.nextButton.TabIndex = 1;
			this.nextButton.Text = "&Next >";
			this.nextButton.Click += new EventHandler(this.nextButton_Click);
			// 
			// finishButton
			// 
			this.finishButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.finishButton.Location = new Point(450, 13);
			this.finishButton.Name = "finishButton";
			this.finishButton.Size = new Size(75, 23);
			this.finishButton.TabIndex = 2;
			this.finishButton.Text = "&Finish";
			this.finishButton.Click += new EventHandler(this.finishButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.Location = new Point(531, 13);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			// 
			// etchedLine
			// 
			this.etchedLine.BorderStyle = BorderStyle.Fixed3D;
			this.etchedLine.Dock = DockStyle.Top;
			this.etchedLine.Name = "etchedLine";
			this.etchedLine.Size = new Size(618, 2);
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Controls.Add(this.finishButton);
			this.buttonPanel.Controls.Add(this.nextButton);
			this.buttonPanel.Controls.Add(this.backButton);
			this.buttonPanel.Controls.Add(this.etchedLine);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(618, 48);
			this.buttonPanel.TabIndex = 1;
			// 
			// pagePanel
			// 
			this.pagePanel.Dock = DockStyle.Fill;
			this.pagePanel.Name = "pagePanel";
			this.pagePanel.TabIndex = 0;
			// 
			// WizardForm
			// 
			this.ClientSize = new Size(618, 395);
			this.Controls.Add(this.pagePanel);
			this.Controls.Add(this.buttonPanel);
			this.Name = "WizardForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Wizard";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public WizardPageCollection Pages
		{
			get { return moPages; }
		}

		/// <summary>
		/// The page on show, or null before the first one is.
		/// </summary>
		public WizardPage ActivePage
		{
			get { return moActivePage; }
		}

		internal Panel PagePanel
		{
			get { return pagePanel; }
		}

		/// <summary>
		/// First page whose Name is pageName, or null.
		/// </summary>
		public WizardPage FindPage(string pageName)
		{
			foreach (WizardPage page in moPages)
			{
				if (page.Name == pageName)
					return page;
			}
			return null;
		}

		/// <summary>
		/// Shows the named page at once, without asking the page being left or the DisplayPage of
		/// the new one. An unknown name changes nothing.
		/// </summary>
		public void SetActivePage(string pageName)
		{
			WizardPage page = FindPage(pageName);
			if (page != null)
				ActivatePage(page, true);
		}

		public void SetWizardButtons(WizardButtons buttons)
		{
			backButton.Enabled = (buttons & WizardButtons.Back) != 0;
			nextButton.Enabled = (buttons & WizardButtons.Next) != 0;
			finishButton.Enabled = (buttons & WizardButtons.Finish) != 0;
			cancelButton.Enabled = (buttons & WizardButtons.Cancel) != 0;
		}

		public void NextPage()
		{
			if (moActivePage == null)
				return;
			WizardPageEventArgs e = new WizardPageEventArgs();
			moActivePage.OnWizardNext(e);
			if (e.Cancel)
				return;
			for (int i = moPages.IndexOf(moActivePage) + 1; i < moPages.Count; i++)
			{
				if (moPages[i].DisplayPage(this))
				{
					ActivatePage(moPages[i], true);
					return;
				}
			}
		}

		public void PrevPage()
		{
			if (moActivePage == null)
				return;
			WizardPageEventArgs e = new WizardPageEventArgs();
			moActivePage.OnWizardBack(e);
			if (e.Cancel)
				return;
			while (moHistory.Count > 0)
			{
				WizardPage page = moHistory.Pop();
				if (page != moActivePage && page.DisplayPage(this))
				{
					ActivatePage(page, false);
					return;
				}
			}
			for (int i = moPages.IndexOf(moActivePage) - 1; i >= 0; i--)
			{
				if (moPages[i].DisplayPage(this))
				{
					ActivatePage(moPages[i], false);
					return;
				}
			}
		}

		/// <summary>
		/// Closes the form as it stands, asking no page.
		/// </summary>
		public void CloseWizard()
		{
			this.Close();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (moActivePage == null && moPages.Count > 0)
				ActivatePage(moPages[0], false);
		}

		private void ActivatePage(WizardPage page, bool remember)
		{
			WizardPage oldPage = moActivePage;
			if (oldPage != null && oldPage != page)
			{
				if (remember)
					moHistory.Push(oldPage);
				oldPage.Visible = false;
			}
			moActivePage = page;
			// Until the page says otherwise: Back when there is somewhere to go back to, Next or,
			// on the last page, Finish, and Cancel.
			bool bLast = moPages.IndexOf(page) == moPages.Count - 1;
			SetWizardButtons((moHistory.Count > 0 ? WizardButtons.Back : WizardButtons.None) |
				(bLast ? WizardButtons.Finish : WizardButtons.Next) | WizardButtons.Cancel);
			page.Visible = true;
			page.OnSetActive(new CancelEventArgs());
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			NextPage();
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			PrevPage();
		}

		private void finishButton_Click(object sender, EventArgs e)
		{
			if (moActivePage != null)
			{
				CancelEventArgs args = new CancelEventArgs();
				moActivePage.OnWizardFinish(args);
				if (args.Cancel)
					return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
