/*
 * Drives WizardForm through four pages: welcome, info, optional and last. TestWizard logs each
 * page's SetActive by name in Seen, and Press clicks one of the form's button fields. The tests
 * check that Next skips a page whose DisplayPage returns false, that a cancelled Next or Finish
 * keeps the current page, that Back steps over the skipped page, that PrevPage returns from a
 * SetActivePage jump, and that Finish and Cancel close the dialog with OK and Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvinor.Windows.Forms.Wizard;
using Xunit;

namespace Jalvinor.Tests.P022
{
	public class WizardFormTests
	{
		// Pages shaped like the report wizard's: Next/Back overridden without calling base,
		// Cancel set to refuse, DisplayPage asking another page found by name.
		class InfoPage : InternalWizardPage
		{
			public bool Refuse, WantsOptional;
			public InfoPage() { Name = "InfoPage"; }
			/// <summary>
			/// Setting e.Cancel keeps the wizard on this page; Back does nothing extra.
			/// </summary>
			public override void OnWizardNext(WizardPageEventArgs e) { e.Cancel = Refuse; }
			public override void OnWizardBack(WizardPageEventArgs e) { }
		}
		class OptionalPage : InternalWizardPage
		{
			public OptionalPage() { Name = "OptionalPage"; }
			/// <summary>
			/// The optional page shows only when InfoPage, found by its Name through FindPage, has
			/// WantsOptional set.
			/// </summary>
			public override bool DisplayPage(WizardForm w) { return ((InfoPage)w.FindPage("InfoPage")).WantsOptional; }
		}
		class LastPage : ExternalWizardPage
		{
			public bool Refuse;
			public LastPage() { Name = "LastPage"; }
			public override void OnWizardFinish(CancelEventArgs e) { e.Cancel = Refuse; }
		}
		class TestWizard : WizardForm
		{
			public readonly List<string> Seen = new List<string>();
			public readonly InfoPage Info = new InfoPage();
			public readonly LastPage Last = new LastPage();
			public TestWizard()
			{
				var welcome = new ExternalWizardPage { Name = "WelcomePage" };
				Pages.Add(welcome); Pages.Add(Info); Pages.Add(new OptionalPage()); Pages.Add(Last);
				// Every activation is appended, so Seen records the full navigation order that the
				// first test asserts.
				foreach (WizardPage p in Pages) p.SetActive += (s, e) => Seen.Add(((Control)s).Name);
			}
			public void Press(string button)
			{
				// Any name other than Next, Back or Finish clicks Cancel.
				var b = button == "Next" ? nextButton : button == "Back" ? backButton : button == "Finish" ? finishButton : cancelButton;
				b.PerformClick();
			}
		}

		[Fact]
		public void NextAndBackStepOverHiddenPagesAndRespectCancel()
		{
			using (var w = new TestWizard())
			{
				w.Show();
				Assert.Equal("WelcomePage", w.ActivePage.Name);
				w.Press("Next");
				w.Info.Refuse = true;
				// The refused Next fires no SetActive, so Seen gains no entry and InfoPage stays
				// active.
				w.Press("Next");
				Assert.Equal("InfoPage", w.ActivePage.Name);
				w.Info.Refuse = false;
				w.Press("Next");                       // OptionalPage.DisplayPage is false
				Assert.Equal("LastPage", w.ActivePage.Name);
				Assert.True(w.Last.Visible);
				// Only the active page is visible.
				Assert.False(w.Info.Visible);
				w.Press("Back");
				Assert.Equal("InfoPage", w.ActivePage.Name);
				w.Info.WantsOptional = true;
				w.NextPage();                          // the timers' path
				Assert.Equal("OptionalPage", w.ActivePage.Name);
				// The jump to WelcomePage is made from OptionalPage, and PrevPage then returns to
				// OptionalPage rather than to a page before Welcome.
				w.Info.SetActivePage("WelcomePage");
				w.PrevPage();                          // back to where the jump came from
				Assert.Equal(new[] { "WelcomePage", "InfoPage", "LastPage", "InfoPage", "OptionalPage", "WelcomePage", "OptionalPage" }, w.Seen);
				w.Close();
			}
		}

		[Fact]
		public void FinishAndCancelCloseWithTheirResults()
		{
			using (var w = new TestWizard())
			{
				bool stayedOpen = false;
				w.Shown += (s, e) =>
				{
					// The steps run in Shown because ShowDialog blocks until the form closes.
					w.SetActivePage("LastPage");
					w.Last.Refuse = true;
					w.Press("Finish");
					// The refused Finish leaves the dialog open; the second press closes it with
					// OK.
					stayedOpen = w.Visible;
					w.Last.Refuse = false;
					w.Press("Finish");
				};
				Assert.Equal(DialogResult.OK, w.ShowDialog());
				Assert.True(stayedOpen);
			}
			using (var w = new TestWizard())
			{
				// Cancel closes the dialog with DialogResult.Cancel.
				w.Shown += (s, e) => w.Press("Cancel");
				Assert.Equal(DialogResult.Cancel, w.ShowDialog());
			}
		}
	}
}
