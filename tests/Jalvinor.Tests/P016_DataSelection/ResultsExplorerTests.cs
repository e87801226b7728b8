using System;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.TestData;
using Jalvinor.Tests.P005;
using Jalvinor.TRM.DataSelection;
using Jalvinor.Windows.Controls;
using Xunit;

namespace Jalvinor.Tests.P016
{
	public class ResultsExplorerTests : IDisposable
	{
		readonly string mDir = Path.Combine(Path.GetTempPath(), "P016_" + Guid.NewGuid().ToString("N"));
		public ResultsExplorerTests() { Directory.CreateDirectory(mDir); }
		public void Dispose() { try { Directory.Delete(mDir, true); } catch { } }

		// The explorer opens at a cable and gathers its files; picking fibre 2 (one A->Z trace)
		// leaves one viewer on the open button, and pressing it closes the dialog with that open type.
		[Fact]
		public void FibreOpensWithItsViewer()
		{
			ResultsFolder.Make(mDir);
			using (var explorer = new ResultsExplorer())
			{
				explorer.Results.InitialPath = ResultsFolder.Cable(mDir, "C7");
				explorer.Show();
				var selection = (DataSelectionControl)explorer.Controls.Find("dataSelectionControl1", true)[0];
				Assert.Equal(4, selection.Files.Count);
				Assert.True(selection.HasOPM && selection.HasTraceAZ && selection.HasTraceZA);

				TreeNode cable = explorer.Results.Tree.SelectedNode;
				cable.Expand();
				explorer.Results.Tree.SelectedNode = cable.Nodes[1];
				var button = (TRMDropdownButton)explorer.Controls.Find("btnOpenEdit", true)[0];
				Assert.Equal(DDOpenType.OpenTraceSMAZ, Assert.Single(button.VisibleItems).OpenType);
				button.PerformClick();
				Assert.Equal(DialogResult.OK, explorer.DialogResult);
				Assert.Equal(DDOpenType.OpenTraceSMAZ, explorer.OpenType);
				Assert.Equal(2, explorer.SelectedItem.FiberNumber);
			}
		}
	}
}
