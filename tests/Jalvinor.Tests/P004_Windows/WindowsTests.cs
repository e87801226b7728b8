/*
 * Exercises the recent-files menu item, the web-link menu item and the directory view. The
 * recent-files tests save a list by disposing the item, then load it into a new item to check
 * order, menu entries and clicks, and that the order of init properties does not matter. The link
 * test reads links from an XML file and checks where they land in the menu and what a click
 * reports. The directory-view tests replace the test thread's synchronization context, so the
 * view's change notifications either run off the UI thread or wait in a queue that the test drains
 * by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Jalvinor.Windows;
using Jalvinor.Windows.MRUFiles;
using Xunit;

namespace Jalvinor.Tests.P004
{
	public class WindowsTests
	{
		// Set up as the trace viewer's designer does: inline after a separator, kept in an XML file.
		static MRUToolStripItem NewMru(ToolStripMenuItem menu, string name)
		{
			var anchor = new ToolStripSeparator();
			menu.DropDownItems.Add(anchor);
			var mru = new MRUToolStripItem();
			mru.BeginInit();
			mru.MaxFiles = 10;
			mru.MruItem = anchor;
			mru.MRUStyle = MRUStyle.FilePathOnly;
			mru.StorageName = name;
			mru.StorageStyle = StorageStyle.XMLFile;
			mru.EndInit();
			return mru;
		}

		[Fact]
		public void RecentFilesComeBackInTheMenuAfterRestart()
		{
			string name = "p004_" + Path.GetRandomFileName().Replace(".", "");
			// The list is expected as name_mru.xml in the application's user data folder; the
			// random name keeps runs apart and lets the finally block delete exactly this file.
			string stored = Path.Combine(Application.UserAppDataPath, name + "_mru.xml");
			try
			{
				var menu = new ToolStripMenuItem("File");
				var mru = NewMru(menu, name);
				mru.AddRecentlyUsedFile("/data/a.sor");
				mru.AddRecentlyUsedFile("/data/b.sor");
				// Adding a.sor again moves it to the front instead of adding a duplicate, so the
				// stored list becomes a.sor then b.sor.
				mru.AddRecentlyUsedFile("/data/a.sor");
				mru.Dispose();                                   // saved here
				Assert.True(File.Exists(stored));

				// A new menu and a new item with the same storage name act as a restart; only the
				// XML file links them to the first pair.
				menu = new ToolStripMenuItem("File");
				mru = NewMru(menu, name);
				Assert.Equal(new[] { "/data/a.sor", "/data/b.sor" }, mru.MRUList.Cast<string>());
				// Three entries: the separator plus one per stored file, so index 2 is the second
				// file, b.sor.
				Assert.Equal(3, menu.DropDownItems.Count);
				string clicked = null;
				mru.MRUItemClicked += (s, e) => clicked = e.File;
				menu.DropDownItems[2].PerformClick();
				Assert.Equal("/data/b.sor", clicked);
			}
			finally { File.Delete(stored); }
		}

		[Fact]
		public void StorageStyleSetAfterMaxFilesReadsTheXmlFile()
		{
			string name = "p004_" + Path.GetRandomFileName().Replace(".", "");
			string stored = Path.Combine(Application.UserAppDataPath, name + "_mru.xml");
			try
			{
				var menu = new ToolStripMenuItem("File");
				var mru = NewMru(menu, name);
				mru.AddRecentlyUsedFile("/data/a.sor");
				mru.Dispose();

				// MaxFiles, which loads the list, comes before StorageStyle here.
				mru = new MRUToolStripItem();
				mru.BeginInit();
				mru.StorageName = name;
				mru.MaxFiles = 10;
				// The separator left in the first menu serves again as the anchor.
				mru.MruItem = menu.DropDownItems[0];
				mru.StorageStyle = StorageStyle.XMLFile;
				mru.EndInit();
				Assert.Equal(new[] { "/data/a.sor" }, mru.MRUList.Cast<string>());
			}
			finally { File.Delete(stored); }
		}

		[Fact]
		public void WeblinkMenuLoadsLinksFromXml()
		{
			string dir = Path.Combine(Path.GetTempPath(), "p004_" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			try
			{
				string xml = Path.Combine(dir, "links.xml");
				// One link is an absolute URI and one is a bare file name resolved against dir;
				// guide.pdf is created so that the bare one exists.
				File.WriteAllText(xml, "<?xml version=\"1.0\" standalone=\"yes\"?><Weblinks>" +
					"<Weblink><Title>Home</Title><URI>http://example.invalid/</URI></Weblink>" +
					"<Weblink><Title>Guide</Title><URI>guide.pdf</URI></Weblink></Weblinks>");
				File.WriteAllText(Path.Combine(dir, "guide.pdf"), "x");
				// With true, both links load, and ToString gives each link's title.
				Assert.Equal(new[] { "Home", "Guide" }, Weblink.LoadFromXML(xml, dir, true).Select(w => w.ToString()));
				// Local manuals keep only files that exist beside the program.
				var local = Weblink.LoadFromXML(xml, dir, false).ToList();
				Assert.Equal("Guide", Assert.Single(local).ToString());

				var menu = new ToolStripMenuItem("Help");
				var anchor = new ToolStripSeparator();
				menu.DropDownItems.Add(anchor);
				menu.DropDownItems.Add(new ToolStripMenuItem("About"));
				var links = new WeblinkToolstripMenuItem();
				links.BeginInit();
				links.WeblinkItem = anchor;
				links.Weblinks.AddRange(Weblink.LoadFromXML(xml, dir, true));
				links.EndInit();
				// The links go in right after the anchor and ahead of the items that follow it, so
				// About stays last; the separator's text is empty.
				Assert.Equal(new[] { "", "Home", "Guide", "About" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
				object chosen = null;
				// The sender of MenuItemClicked is the Weblink itself and not the menu item, as
				// the cast below requires.
				links.MenuItemClicked += (s, e) => chosen = s;
				menu.DropDownItems[2].PerformClick();
				Assert.Equal("Guide", ((Weblink)chosen).ToString());
			}
			finally { Directory.Delete(dir, true); }
		}

		[Fact]
		public void DirectoryViewListsFilteredFilesAndFollowsChanges()
		{
			string dir = Path.Combine(Path.GetTempPath(), "p004_" + Path.GetRandomFileName());
			// Site.job is a folder and is listed as Site without its extension; the .sor filter
			// drops b.txt.
			Directory.CreateDirectory(Path.Combine(dir, "Site.job"));
			File.WriteAllText(Path.Combine(dir, "a.sor"), "x");
			File.WriteAllText(Path.Combine(dir, "b.txt"), "x");
			// The current context is saved so that the finally block can hand it back to xunit.
			var ctx = SynchronizationContext.Current;
			// xunit's context waits for every started async operation; the view's never ends.
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				var view = new DirectoryView(dir, new[] { ".sor" });
				Assert.Equal(new[] { "Site", "a.sor" }, view.Select(f => f.Name));
				Assert.True(view[0].IsDirectory);
				Assert.True(view.Activate(view[1]));              // a file: the caller opens it
				Assert.False(view.Activate(view[0]));             // a folder: the view goes into it
				// Site is empty, so the list is empty after entering it; Back returns to the first
				// folder and its two entries.
				Assert.Empty(view);
				view.Back();
				Assert.Equal(2, view.Count);
				// The watcher stays on after a fill, so a new file joins the list.
				File.WriteAllText(Path.Combine(dir, "c.sor"), "x");
				// Polls for up to five seconds (50 × 100 ms) while the watcher adds the new file.
				for (int i = 0; i < 50 && view.Find("c.sor") == null; i++) Thread.Sleep(100);
				Assert.NotNull(view.Find("c.sor"));
				view.Dispose();
			}
			finally { SynchronizationContext.SetSynchronizationContext(ctx); Directory.Delete(dir, true); }
		}

		[Fact]
		public void DirectoryViewBackToADeletedFolderAnnouncesTheEmptiedList()
		{
			string dir = Path.Combine(Path.GetTempPath(), "p004_" + Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(dir, "A"));
			Directory.CreateDirectory(Path.Combine(dir, "B"));
			File.WriteAllText(Path.Combine(dir, "B", "b.sor"), "x");
			var ctx = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				// The extension array is empty, yet the view lists b.sor below, so an empty filter
				// does not hide files.
				var view = new DirectoryView(Path.Combine(dir, "A"), new string[0]);
				int resets = 0;
				// With no context, events can arrive on other threads, so the counter changes
				// through Interlocked.
				view.ListChanged += (s, e) => { if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset) Interlocked.Increment(ref resets); };
				view.Fill(Path.Combine(dir, "B"));
				for (int i = 0; i < 50 && resets == 0; i++) Thread.Sleep(100);
				Thread.Sleep(300);                                // let the fills' notifications arrive
				Assert.Equal(new[] { "b.sor" }, view.Select(f => f.Name));
				// The counter is reset so that only the notifications caused by Back below are
				// counted.
				Interlocked.Exchange(ref resets, 0);

				// A is deleted while the view shows B, so Back returns to a folder that no longer
				// exists; the list must empty and announce that with a Reset.
				Directory.Delete(Path.Combine(dir, "A"));
				view.Back();
				for (int i = 0; i < 50 && resets == 0; i++) Thread.Sleep(100);
				Assert.Empty(view);
				Assert.True(resets > 0, "the emptied list was not announced");
				view.Dispose();
			}
			finally { SynchronizationContext.SetSynchronizationContext(ctx); Directory.Delete(dir, true); }
		}

		// Stands in for the UI thread's context: posts wait in a queue until the test runs them.
		class QueueContext : SynchronizationContext
		{
			public readonly System.Collections.Concurrent.BlockingCollection<Action> Posts = new System.Collections.Concurrent.BlockingCollection<Action>();
			/// <summary>
			/// Post only queues the callback; Send keeps the base behaviour and runs the callback
			/// at once on the caller's thread.
			/// </summary>
			public override void Post(SendOrPostCallback d, object state) { Posts.Add(() => d(state)); }
		}

		[Fact]
		public void DirectoryViewChangesItsListOnlyOnItsOwnContext()
		{
			string dir = Path.Combine(Path.GetTempPath(), "p004_" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			var ctx = SynchronizationContext.Current;
			var queue = new QueueContext();
			SynchronizationContext.SetSynchronizationContext(queue);
			try
			{
				// The view is made while the queue context is current, and the test expects the
				// view to change its list only through that context's posts.
				var view = new DirectoryView(dir, new string[0]);
				Action post;
				while (queue.Posts.TryTake(out post)) post();
				File.WriteAllText(Path.Combine(dir, "c.sor"), "x");
				// Between the posts run here nothing may change the list: the UI reads it then.
				for (int i = 0; i < 50 && view.Find("c.sor") == null; )
					if (queue.Posts.TryTake(out post, 100)) { Assert.Empty(view); post(); } else i++;
				Assert.NotNull(view.Find("c.sor"));
				view.Dispose();
			}
			finally { SynchronizationContext.SetSynchronizationContext(ctx); Directory.Delete(dir, true); }
		}
	}
}
