using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.AppSettings;
using Jalvinor.Windows.Controls;
using Jalvinor.Windows.Controls.ResultsManager;
using Xunit;

namespace Jalvinor.Tests.P005
{
	public class ResultsBrowserTests : IDisposable
	{
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P005_" + Guid.NewGuid().ToString("N"));
		public ResultsBrowserTests() { Directory.CreateDirectory(mDir); }
		public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

		static List<DDOpenType> Offered(TRMDropdownButton button)
		{
			return button.VisibleItems.ConvertAll(delegate(SelectTypeItem i) { return i.OpenType; });
		}

		// The results selector opens its tree at a cable: the cable's files are gathered, its traces
		// are grouped per fibre, and the open button offers the editors that fit the cable.
		[Fact]
		public void CableShowsFibresFilesAndFittingEditors()
		{
			string opm = ResultsFolder.Make(mDir);
			using (var form = new Form())
			{
				var selector = new ResultsSelector { Dock = DockStyle.Fill };
				form.Controls.Add(selector);
				form.Show();
				selector.ResultsTree.InitialPath = ResultsFolder.Cable(mDir, "C7");
				selector.ResultsTree.ReloadTree(true);

				TreeItem cable = selector.ResultsTree.ActiveItem;
				Assert.Equal(ResultsItemType.Cable, cable.Type);
				Assert.Equal(4, selector.ResultsTree.Files.Count);
				Assert.Contains(selector.ResultsTree.Files, f => f.FileName == opm && f.Type == ResultsItemType.OPM);

				TreeNode node = selector.ResultsTree.Tree.SelectedNode;
				node.Expand();
				var fibre = (TreeItem)node.Nodes[0].Tag;
				Assert.Equal(ResultsItemType.Fiber, fibre.Type);
				Assert.Equal(2, fibre.Files.Count);
				Assert.Equal(ResultsItemType.Fiber, ((TreeItem)node.Nodes[1].Tag).Type);
				Assert.Equal(ResultsItemType.OPM, ((TreeItem)node.Nodes[2].Tag).Type);

				var button = (TRMDropdownButton)selector.Controls.Find("btnOpenEdit", true)[0];
				Assert.Equal(new[] { DDOpenType.BatchEdit, DDOpenType.OLTSEdit, DDOpenType.OPMEdit }, Offered(button).ToArray());
				Assert.True(button.ShowSplit);

				// Selecting fibre 1 offers the viewers of its two trace directions.
				selector.ResultsTree.Tree.SelectedNode = node.Nodes[0];
				Assert.Equal(new[] { DDOpenType.OpenTraceSMAZ, DDOpenType.OpenTraceSMZA }, Offered(button).ToArray());
				Assert.Equal(DDOpenType.OpenTraceSMAZ, ResultsManager2.GetOpenType(fibre));
			}
		}

		// A plain folder gives no files unless the folder filter is overridden, so the button offers
		// nothing for it.
		[Fact]
		public void FolderFilterKeepsFolderFilesOutUntilOverridden()
		{
			ResultsFolder.Make(mDir);
			using (var tree = new ResultsManager2())
			{
				tree.InitialPath = Path.Combine(mDir, "Results");
				tree.ReloadTree(true);
				Assert.Equal(ResultsItemType.Folder, tree.ActiveItem.Type);
				Assert.Empty(tree.Files);
				Assert.Equal(4, tree.GetAllFiles(tree.Tree.SelectedNode, true).Count);
			}
		}

		// Save As builds Folder\Job.job\Route.rte\Cable.cbl\file from the last destination and the
		// source's names, and rebuilds it when a part is typed.
		[Fact]
		public void SaveAsBuildsStructuredDestination()
		{
			ResultsFolder.Make(mDir);
			string source = Path.Combine(ResultsFolder.Cable(mDir, "C7"), "HQ-Lab-C7_001_S13.sor");
			string dest = Path.Combine(mDir, "Archive");
			SettingsBase.SetItem("LastSaveAs", dest);
			using (var dialog = new SaveAsDialog(source, false))
			{
				dialog.Show();
				string cable = Path.Combine(dest, "Campus.job", "HQ_Lab.rte", "C7.cbl");
				Assert.Equal(Path.Combine(cable, "HQ-Lab-C7_001_S13.sor"), dialog.FileName);
				((TextBox)dialog.Controls.Find("txtCable", true)[0]).Text = "C8";
				Assert.Equal(Path.Combine(dest, "Campus.job", "HQ_Lab.rte", "C8.cbl", "HQ-Lab-C8_001_S13.sor"), dialog.FileName);
			}
		}
	}
}
