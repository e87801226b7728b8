/*
 * Saves or converts one test result to a destination built from a folder, a job, two route ends
 * and a cable. Load reads the source result, restores the last Save As location from settings and
 * calls SetFields, which fills every blank part through EnsureValue. Typing runs jrcTextChanged
 * and then SetFields again, while leaving a field or picking a tree node runs txtField_Validated,
 * which reloads the tree at the new path and pushes an undo snapshot. IgnoreEvents is raised
 * whenever code writes the text boxes, so their TextChanged handlers do not fire again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.Windows.Controls.ResultsManager.Properties;
using Jalvinor.TRM.AppSettings;

namespace Jalvinor.Windows.Controls.ResultsManager
{
	public partial class SaveAsDialog : Form
	{
		/// <summary>
		/// Undo snapshots added by txtField_Validated. Undo restores the second-to-last entry, so
		/// it needs at least two, which is why EnableButtons enables it only when Count &gt; 1.
		/// </summary>
		private List<LocationData> mlUndo = new List<LocationData>();
		/// <summary>
		/// Last destination string seen by txtField_Validated, so an unchanged destination skips
		/// the tree reload and adds no snapshot.
		/// </summary>
		private string msDestinationDisplay = string.Empty;
		/// <summary>
		/// SetFields does nothing while this is empty.
		/// </summary>
		private string msDestinationDrive = string.Empty;
		private string msDestinationFolder = string.Empty;
		/// <summary>
		/// Holds the label's designer text, because tree_NodeSelected overwrites the label with the
		/// invalid-destination message and must put the text back.
		/// </summary>
		private string msDestinationConflict = string.Empty;
		private bool IgnoreEvents = false;
		/// <summary>
		/// Source result, null until Load assigns it, so FileName and SaveAsLocationData must not
		/// be read before Load.
		/// </summary>
		private LocationData mLD;
		internal bool mbConvert;
		internal string msFileName;

		/// <summary>
		/// Does not call InitializeComponent; only the two-argument constructor builds the
		/// controls.
		/// </summary>
		public SaveAsDialog()
		{
		}

		public SaveAsDialog(string sFileName, bool bConvert)
		{
			this.InitializeComponent();
			this.msFileName = sFileName;
			this.mbConvert = bConvert;
			this.msDestinationConflict = this.lblConflict.Text;
		}

		/// <summary>
		/// Empty unless all four trimmed parts are present. File.Exists("") is false, so incomplete
		/// input never shows a conflict.
		/// </summary>
		public string FileName
		{
			get
			{
				LocationData oItem = this.SaveAsLocationData();
				if (oItem.Job.Length == 0 || oItem.Loc1.Length == 0 || oItem.Loc2.Length == 0 || oItem.CableID.Length == 0)
				{
					return "";
				}
				return oItem.GetFileName();
			}
		}

		/// <summary>
		/// Combines the destination drive and folder, the trimmed boxes and the direction radio,
		/// and copies fiber, port and wavelength from the source.
		/// </summary>
		public LocationData SaveAsLocationData()
		{
			return new LocationData(this.mLD.FileName, this.msDestinationDrive, this.msDestinationFolder, this.txtJob.Text.Trim(), this.txtEnd1.Text.Trim(), this.txtEnd2.Text.Trim(), this.txtCable.Text.Trim(), this.radEnd1.Checked ? TestDirections.AToZ : TestDirections.ZToA)
			{
				FiberNumber = this.mLD.FiberNumber,
				TestPort = this.mLD.TestPort,
				Wavelength = this.mLD.Wavelength
			};
		}

		/// <summary>
		/// Walks the path segments case-insensitively and requires .job, then .rte, then .cbl,
		/// while plain folders pass anywhere. For example A.job\B.rte\C.cbl passes, B.rte alone
		/// fails because no job precedes it, and A.job\B.job fails on the second job.
		/// </summary>
		private bool CheckValidDestination(string sPath)
		{
			bool bValid = true;
			var aPath = sPath.Split(new[] { '\\', Path.DirectorySeparatorChar });
			ResultsItemType eLastType = ResultsItemType.Folder;

			for (int ii = 0; ii < aPath.Length; ii++)
			{
				if (aPath[ii].ToLower().EndsWith(".job"))
				{
					if (eLastType >= ResultsItemType.Job)
					{
						bValid = false;
						break;
					}
					eLastType = ResultsItemType.Job;
				}
				else if (aPath[ii].ToLower().EndsWith(".rte"))
				{
					if (eLastType != ResultsItemType.Job)
					{
						bValid = false;
						break;
					}
					eLastType = ResultsItemType.Route;
				}
				else if (aPath[ii].ToLower().EndsWith(".cbl"))
				{
					if (eLastType != ResultsItemType.Route)
					{
						bValid = false;
						break;
					}
					eLastType = ResultsItemType.Cable;
				}
			}

			return bValid;
		}

		/// <summary>
		/// Labels sit in a 20-character left-aligned column, empty parts are skipped, and the fiber
		/// is padded, so 7 becomes "007".
		/// </summary>
		private void DisplaySource()
		{
			var sb = new System.Text.StringBuilder();
			string sFormat = @"{0,-20}{1}";

			if (this.mLD.Folder.Length > 0)
			{
				sb.AppendLine(string.Format(sFormat, Resources.strFolder, this.mLD.Folder));
			}
			if (this.mLD.Job.Length > 0)
			{
				sb.AppendLine(string.Format(sFormat, Resources.strJob, this.mLD.Job));
			}
			if (this.mLD.Loc1.Length > 0)
			{
				sb.AppendLine(string.Format(sFormat, Resources.strEnd1, this.mLD.Loc1));
			}
			if (this.mLD.Loc2.Length > 0)
			{
				sb.AppendLine(string.Format(sFormat, Resources.strEnd2, this.mLD.Loc2));
			}
			if (this.mLD.CableID.Length > 0)
			{
				sb.AppendLine(string.Format(sFormat, Resources.strCable, this.mLD.CableID));
			}
			if (this.mLD.FiberNumber > 0)
			{
				sb.AppendLine(string.Format(sFormat, Resources.strFiberNum, this.mLD.FiberNumber.ToString("000")));
			}

			this.txtSource.Text = sb.ToString();
		}

		/// <summary>
		/// A name clash always disables OK. Otherwise OK needs all four fields.
		/// </summary>
		private void EnableButtons()
		{
			if (File.Exists(this.FileName))
			{
				this.lblConflict.Visible = true;
				this.btnOK.Enabled = false;
			}
			else
			{
				this.lblConflict.Visible = false;
				this.btnOK.Enabled = (this.txtJob.Text.Trim().Length > 0 && this.txtEnd1.Text.Trim().Length > 0 && this.txtEnd2.Text.Trim().Length > 0 && this.txtCable.Text.Trim().Length > 0);
			}
			this.btnUnDo.Enabled = this.mlUndo.Count > 1;
		}

		/// <summary>
		/// Fills one empty part, using the text box first, then the source, then an unused name
		/// generated in the destination. "_" fills End 1 and ".rte" fills End 2. Filled text-box
		/// values are stored untrimmed. Any other key throws.
		/// </summary>
		private LocationData EnsureValue(LocationData ld, string sType)
		{
			switch (sType)
			{
				case ".job":
					if (ld.Job.Length == 0 && this.txtJob.Text.Trim().Length > 0)
					{
						ld.Job = this.txtJob.Text;
					}
					else if (ld.Job.Length == 0 && this.mLD.Job.Trim().Length > 0)
					{
						ld.Job = this.mLD.Job;
					}
					else if (ld.Job.Length == 0)
					{
						// If the directory already contains a job, the search moves up to that
						// job's parent. For example D:\Data\A.job\B.rte cuts at "D:\Data\A", then
						// at its last backslash, giving D:\Data.
						var sLocalFolder = Path.GetDirectoryName(ld.FileName);
						var iJob = sLocalFolder.IndexOf(sType);
						if (iJob > 0)
						{
							sLocalFolder = sLocalFolder.Substring(0, sLocalFolder.Substring(0, iJob).LastIndexOf("\\"));
						}
						var sUnusedFolder = LocationData.GetNextFolderName(sLocalFolder, ResultsItemType.Job);
						ld.Job = Path.GetFileNameWithoutExtension(sUnusedFolder);
					}
					break;
				case "_":
					if (ld.Loc1.Length == 0 && this.txtEnd1.Text.Trim().Length > 0)
					{
						ld.Loc1 = this.txtEnd1.Text;
					}
					else if (ld.Loc1.Length == 0 && this.mLD.Loc1.Trim().Length > 0)
					{
						ld.Loc1 = this.mLD.Loc1;
					}
					else if (ld.Loc1.Length == 0)
					{
						var sLocalFolder = Path.GetDirectoryName(ld.FileName);
						var iRteFolder = sLocalFolder.IndexOf(".rte");
						if (iRteFolder > 0)
						{
							sLocalFolder = sLocalFolder.Substring(0, sLocalFolder.Substring(0, iRteFolder).LastIndexOf("\\"));
						}
						var sUnusedFolder = Path.GetFileNameWithoutExtension(LocationData.GetNextFolderName(sLocalFolder, ResultsItemType.Route));
						string sLocation1;
						string sLocation2;
						// Splits the unused route name into two ends, and the direction decides
						// which end comes first.
						LocationSettings.GetLocationFromRoute(sUnusedFolder, out sLocation1, out sLocation2, false, ld.Direction == TestDirections.AToZ);
						ld.Loc1 = sLocation1;
					}
					break;
				case ".rte":
					if (ld.Loc2.Length == 0 && this.txtEnd2.Text.Trim().Length > 0)
					{
						ld.Loc2 = this.txtEnd2.Text;
					}
					else if (ld.Loc2.Length == 0 && this.mLD.Loc2.Trim().Length > 0)
					{
						ld.Loc2 = this.mLD.Loc2;
					}
					else if (ld.Loc2.Length == 0)
					{
						var sLocalFolder = Path.GetDirectoryName(ld.FileName);
						var iRteFolder = sLocalFolder.IndexOf(".rte");
						if (iRteFolder > 0)
						{
							sLocalFolder = sLocalFolder.Substring(0, sLocalFolder.Substring(0, iRteFolder).LastIndexOf("\\"));
						}
						var sUnusedFolder = Path.GetFileNameWithoutExtension(LocationData.GetNextFolderName(sLocalFolder, ResultsItemType.Route));
						string sLocation1;
						string sLocation2;
						LocationSettings.GetLocationFromRoute(sUnusedFolder, out sLocation1, out sLocation2, false, ld.Direction == TestDirections.AToZ);
						ld.Loc2 = sLocation2;
					}
					break;
				case ".cbl":
					if (ld.CableID.Length == 0 && this.txtCable.Text.Trim().Length > 0)
					{
						ld.CableID = this.txtCable.Text;
					}
					else if (ld.CableID.Length == 0 && this.mLD.CableID.Trim().Length > 0)
					{
						ld.CableID = this.mLD.CableID;
					}
					else if (ld.CableID.Length == 0)
					{
						var sLocalFolder = Path.GetDirectoryName(ld.FileName);
						var iCblFolder = sLocalFolder.IndexOf(sType);
						if (iCblFolder > 0)
						{
							sLocalFolder = sLocalFolder.Substring(0, sLocalFolder.Substring(0, iCblFolder).LastIndexOf("\\"));
						}
						var sUnusedFolder = LocationData.GetNextFolderName(sLocalFolder, ResultsItemType.Cable);
						ld.CableID = Path.GetFileNameWithoutExtension(sUnusedFolder);
					}
					break;
				default:
					throw new Exception("Unexpected Type");
			}
			ld.UpdateDataSourceKey();
			return ld;
		}

		/// <summary>
		/// Folder\job\route\cable from the boxes. The route box is read-only and is filled by
		/// SetFields from LocationData.Route.
		/// </summary>
		private string GetDestinationDisplay()
		{
			string sDestination = Path.Combine(this.msDestinationFolder, this.txtJob.Text);
			sDestination = Path.Combine(sDestination, this.txtRoute.Text);
			sDestination = Path.Combine(sDestination, this.txtCable.Text);
			return sDestination;
		}

		/// <summary>
		/// Full path including the fiber folder, used as the tree's InitialPath so the tree opens
		/// at the target.
		/// </summary>
		private string GetDestinationPath()
		{
			var oItem = this.SaveAsLocationData();
			return Path.Combine(oItem.GetPath(), this.txtFiber.Text);
		}

		/// <summary>
		/// sFileName is the source file at load, the selected node's path on tree selection, and
		/// FileName while typing. The parts are filled in the order job, End 1, End 2, cable.
		/// </summary>
		private void SetFields(string sFileName)
		{
			if (this.msDestinationDrive.Length   == 0) return;

			var oItem = new LocationData(sFileName);
			oItem.Drive = this.msDestinationDrive;
			oItem.Folder = this.msDestinationFolder;
			oItem.FiberNumber = this.mLD.FiberNumber;
			oItem.TestPort = this.mLD.TestPort;
			oItem.Wavelength = this.mLD.Wavelength;
			oItem.Direction = this.radEnd1.Checked ? TestDirections.AToZ : TestDirections.ZToA;

			oItem = this.EnsureValue(oItem, ".job");
			oItem = this.EnsureValue(oItem, "_");
			oItem = this.EnsureValue(oItem, ".rte");
			oItem = this.EnsureValue(oItem, ".cbl");

			// Stops the writes below from re-entering jrcTextChanged.
			this.IgnoreEvents = true;
			this.txtJob.Text = oItem.Job;
			this.txtEnd1.Text = oItem.Loc1;
			this.txtEnd2.Text = oItem.Loc2;
			this.txtCable.Text = oItem.CableID;
			this.txtRoute.Text = oItem.Route;
			this.txtDestination.Text = this.GetDestinationDisplay();
			this.IgnoreEvents = false;
		}

		#region Event Methods

		/// <summary>
		/// Tries "New Folder", then "New Folder 2", "New Folder 3" and so on until the name is
		/// unused. File watchers are off while the folder is created and the tree reloads.
		/// </summary>
		void btnNewFolder_Click(object sender, EventArgs e)
		{
			if (this.msDestinationFolder.Length > 0)
			{
				string sParentFolder = this.msDestinationDrive + "\\" + this.msDestinationFolder;
				int iFolder = 2;
				string sNewFolder = Path.Combine(sParentFolder, Resources.strNewFolder);
				while (Directory.Exists(sNewFolder))
				{
					sNewFolder = Path.Combine(sParentFolder, string.Concat(Resources.strNewFolder, " ", iFolder++));
				}

				TRMRegistry.FileWatchersEnabled = false;
				Directory.CreateDirectory(sNewFolder);
				this.tree.InitialPath = sNewFolder + "\\";
				// Stays off until the reload ends and TreeLoadCompleted calls EnableButtons.
				this.btnOK.Enabled = false;
				this.tree.ReloadTree(true);
				TRMRegistry.FileWatchersEnabled = true;
			}
		}

		void btnOK_Click(object sender, EventArgs e)
		{
            // The next Load starts from this path.
            SettingsBase.SetItem("LastSaveAs", this.FileName);
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// With snapshots [A, B, C], the boxes and tree take B's values and C is dropped, leaving B
		/// as the newest entry.
		/// </summary>
		void btnUnDo_Click(object sender, EventArgs e)
		{
			this.IgnoreEvents = true;
			this.txtJob.Text = this.mlUndo[this.mlUndo.Count - 2].Job;
			this.txtEnd1.Text = this.mlUndo[this.mlUndo.Count - 2].Loc1;
			this.txtEnd2.Text = this.mlUndo[this.mlUndo.Count - 2].Loc2;
			this.txtCable.Text = this.mlUndo[this.mlUndo.Count - 2].CableID;
			this.radEnd1.Checked = this.mlUndo[this.mlUndo.Count - 2].Direction == TestDirections.AToZ;
			// The snapshot's FileName holds the destination display string set by
			// txtField_Validated.
			this.msDestinationDisplay = this.txtDestination.Text = this.mlUndo[this.mlUndo.Count - 2].FileName;
			TRMRegistry.FileWatchersEnabled = false;
			this.tree.InitialPath = this.mlUndo[this.mlUndo.Count - 2].ResultsFolder;
			this.btnOK.Enabled = false;
			this.tree.ReloadTree(true);
			TRMRegistry.FileWatchersEnabled = true;
			this.IgnoreEvents = false;
			this.mlUndo.RemoveAt(this.mlUndo.Count - 1);
		}

		/// <summary>
		/// Strips invalid characters, then reruns SetFields to fill the other blanks. If stripping
		/// leaves nothing, SetFields is skipped and OK stays disabled.
		/// </summary>
		void jrcTextChanged(object sender, EventArgs e)
		{
			if (this.IgnoreEvents) return;

			if (sender != null)
			{
				this.IgnoreEvents = true;
				// Setting Text moves the caret, so its position is restored afterwards.
				int iPosition = ((TextBox)sender).SelectionStart;
				string sText = DiskUtil.RemoveInvalidChars(((TextBox)sender).Text);
				((TextBox)sender).Text = sText;
				if (sText.Length > 0)
				{
					this.SetFields(this.FileName);
					
				}
				// SetFields clears the flag on exit, so it is raised again before the sender's
				// stripped text is written back over what SetFields put there.
				this.IgnoreEvents = true;
				((TextBox)sender).Text = sText;
				this.IgnoreEvents = false;
                ((TextBox)sender).SelectionStart = iPosition;
            }
			this.EnableButtons();
		}

		/// <summary>
		/// mLD must be loaded before SetFields, FileName or DisplaySource run.
		/// </summary>
		void SaveAsDialog_Load(object sender, EventArgs e)
		{
			this.Text = this.mbConvert ? Resources.TitleConvert : Resources.TitleSaveAs;
			this.btnNewFolder.Enabled = false;
			this.mLD = SUDS.LoadFile(this.msFileName);
			// Runs before RemoveInvalidCharacters, so the source panel shows the names as stored.
			this.DisplaySource();
			this.mLD.RemoveInvalidCharacters();
			this.radEnd1.Checked = this.mLD.Direction == TestDirections.AToZ;
			this.radEnd2.Checked = this.mLD.Direction == TestDirections.ZToA;
            // Falls back to "TRM Data" under the user's Personal folder when no LastSaveAs is
            // stored.
            string sLastPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TRM Data");
			sLastPath = SettingsBase.GetItem("LastSaveAs", sLastPath).ToString();
			var oLD = new LocationData(sLastPath);
			// Where the path has no drive letter (Mono), LocationData keeps the whole root folder as its drive.
			this.msDestinationDrive = oLD.Folder.Length > 0 ? Path.GetPathRoot(sLastPath) : oLD.Drive;
			this.msDestinationFolder = oLD.Folder;
			this.SetFields(this.msFileName);
			this.txtFiber.Text = this.mLD.FiberNumber.ToString("000");
			this.tree.CreateGhost = true;
			this.tree.InitialPath = this.GetDestinationPath();
			this.btnOK.Enabled = false;
			this.tree.ReloadTree(true);
		}

		void radEnd_CheckedChanged(object sender, EventArgs e)
		{
			this.EnableButtons();
		}

		void tree_NodeSelected(object sender, TreeItemEventArgs e)
		{
			//Don't run this on every node during tree load
			if (this.tree.Tree.Loading) return;

			//Check for valid Destination
			if (!this.CheckValidDestination(e.TreeItem.RootFolder))
			{
				// OK stays disabled and the destination fields keep their previous values.
				this.lblConflict.Text = Resources.strInvalidDestination;
				this.lblConflict.Visible = true;
				this.btnOK.Enabled = false;
				return;
			}
			this.lblConflict.Text = this.msDestinationConflict;
			this.EnableButtons();

			LocationData oItem = new LocationData(e.TreeItem.RootFolder);
			this.msDestinationDrive = oItem.Drive;
			this.msDestinationFolder = oItem.Folder;
			this.SetFields(e.TreeItem.RootFolder);
			// New Folder is enabled only on items whose type is Folder or lower.
			this.btnNewFolder.Enabled = e.TreeItem.Type <= ResultsItemType.Folder;
			// Reloads the tree at the new destination and records an undo snapshot.
			txtField_Validated(null, null);
		}

		void tree_TreeLoadCompleted(object sender, EventArgs e)
		{
			this.EnableButtons();
		}

		void txtField_Validated(object sender, EventArgs e)
		{
			//Only run this method when the destination changes
			if (this.msDestinationDisplay == this.GetDestinationDisplay()) return;
			this.msDestinationDisplay = this.GetDestinationDisplay();

			// Watchers are off during the reload, and CreateGhost lets the tree show the target
			// before it exists.
			TRMRegistry.FileWatchersEnabled = false;
			this.tree.CreateGhost = true;
			this.tree.InitialPath = this.GetDestinationPath();
			this.btnOK.Enabled = false;
			this.tree.ReloadTree(true);
			TRMRegistry.FileWatchersEnabled = true;
			LocationData ld = new LocationData(mLD.FileName, msDestinationDrive, msDestinationFolder, this.txtJob.Text, this.txtEnd1.Text, this.txtEnd2.Text, this.txtCable.Text, this.radEnd1.Checked ? TestDirections.AToZ : TestDirections.ZToA);
			// Overwritten with the display string, which undo later shows in the destination box.
			ld.FileName = msDestinationDisplay;
			mlUndo.Add(ld);
		}

		#endregion
	}
}
