/*
 * Builds an editable table of job, end and cable names from whatever the welcome page's connection
 * holds: a single job, a keyed set of jobs, or a list of traces. That table is bound to the grid.
 * Keystrokes that would be invalid in a file name are swallowed, and Next stays disabled while any
 * name cell is empty. Each activation rebuilds the table and reads the download path into msPath.
 * On Next, each row either becomes a new job copy with its own route, cable and result file, or is
 * written back into its trace. Result folders are created under msPath at that point, and for job
 * data the connection's data is replaced by newJobs.
 */
#region Using Directives

using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;

using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Jalvinor.CF.TestData;
using Jalvinor.Windows.Forms.Wizard;

using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.TRM.AppSettings;

using Jalvinor.Devices.Connection;

#endregion

namespace Jalvinor.TRM.DataDownload.Wizard
{
	#region Class JobInfoPage

	public class JobInfoPage : BaseInternalPage
	{
		#region Constant Data

		/// <summary>
		/// Every table lookup in this page goes through this name, so it must match the table
		/// created in the constructor.
		/// </summary>
		const string TABLE_NAME = "JobInfo";

		const string COL_FIBERS = "Fiber(s)";
		const string COL_JOB = "Job Name";
		const string COL_END1 = "End 1";
		const string COL_END2 = "End 2";
		const string COL_CABLEID = "Cable ID";

		/// <summary>
		/// Hidden column that leads a row back to its source: a cable index for a single job, a
		/// dictionary key for a job set, or an array index for traces.
		/// </summary>
		const string COL_KEY = "Key";
		/// <summary>
		/// Hidden route and cable keys let SetJob find the original cable in the source job's
		/// Routes.
		/// </summary>
		const string COL_ROUTEKEY = "RouteKey";
		const string COL_CABLEKEY = "CableKey";

		#endregion

		#region Fields

		private System.ComponentModel.IContainer components = null;

		private Infragistics.Win.Misc.UltraGroupBox gbComplete;
		private Infragistics.Win.Misc.UltraLabel lJobInfo;
		private Infragistics.Win.Misc.UltraLabel lTransfer;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridJobInfo;

		/// <summary>
		/// Download root set by InitializeSettings; the finalize methods build result folders under
		/// it, so it is empty until the page has been activated.
		/// </summary>
		string msPath = String.Empty;
		DataSet ds = new DataSet();

		/// <summary>
		/// Characters refused while typing: invalid file-name characters without control
		/// characters, plus underscore, the separator placed between the two end names in result
		/// folder names.
		/// </summary>
		List<char> lInvalidChars;
		/// <summary>
		/// Carries the KeyPress decision over to KeyUp for the same key.
		/// </summary>
		bool mbKeyHandled;
		/// <summary>
		/// Label text saved while a cell is edited; empty means there is nothing to restore.
		/// </summary>
		string msPreviousTransferTextValue = String.Empty;

		/// <summary>
		/// Built by the finalize methods, keyed 0..n-1 in table row order, and handed to the
		/// connection on Next.
		/// </summary>
		Dictionary<int, object> newJobs = new Dictionary<int, object>();

		#endregion

		#region Construction

		public JobInfoPage()
		{
			InitializeComponent();

			// Only Key is typed as Int32; the other columns default to string.
			DataTable dt = ds.Tables.Add(TABLE_NAME);

			DataColumn dc = dt.Columns.Add(COL_KEY);
			dc.DataType = typeof(Int32);

			dc = dt.Columns.Add(COL_FIBERS);
			dc = dt.Columns.Add(COL_JOB);
			dc = dt.Columns.Add(COL_END1);
			dc = dt.Columns.Add(COL_END2);
			dc = dt.Columns.Add(COL_CABLEID);
			dc = dt.Columns.Add(COL_ROUTEKEY);
			dc = dt.Columns.Add(COL_CABLEKEY);

			gridJobInfo.DataSource = dt;

			// Sorts the display ascending by job, cable and fibers; the DataTable keeps its own
			// row order, which is the order the finalize methods walk.
			gridJobInfo.DisplayLayout.Bands[0].SortedColumns.Clear();
			gridJobInfo.DisplayLayout.Bands[0].SortedColumns.Add(gridJobInfo.DisplayLayout.Bands[0].Columns[COL_JOB], false);
			gridJobInfo.DisplayLayout.Bands[0].SortedColumns.Add(gridJobInfo.DisplayLayout.Bands[0].Columns[COL_CABLEID], false);
			gridJobInfo.DisplayLayout.Bands[0].SortedColumns.Add(gridJobInfo.DisplayLayout.Bands[0].Columns[COL_FIBERS], false);

			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_KEY].Hidden = true;
			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_ROUTEKEY].Hidden = true;
			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_CABLEKEY].Hidden = true;

			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_FIBERS].Header.Caption = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Col_Fibers;
			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_JOB].Header.Caption = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Col_Job;
			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_END1].Header.Caption = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Col_End1;
			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_END2].Header.Caption = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Col_End2;
			gridJobInfo.DisplayLayout.Bands[0].Columns[COL_CABLEID].Header.Caption = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Col_CableID;

			lInvalidChars = new List<char>(Path.GetInvalidFileNameChars());

			// The index advances only when nothing was removed, because a removal shifts the next
			// character into the current slot.
			for (int nIndex = 0; nIndex < lInvalidChars.Count; )
			{
				if (Char.IsControl(lInvalidChars[nIndex]))
				{
					lInvalidChars.Remove(lInvalidChars[nIndex]);
					continue;
				}

				nIndex++;
			}

			lInvalidChars.Add('_');
		}
		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) { components.Dispose(); }
			base.Dispose(disposing);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Next is enabled only when every row has text in all four name columns; the break leaves
		/// only the cell loop, but bValid stays false for good. With no rows at all, Next is
		/// enabled.
		/// </summary>
		private void EnableButtons()
		{
			bool bValid = true;

			foreach (UltraGridRow gr in gridJobInfo.Rows)
			{
				foreach(UltraGridCell gc in gr.Cells)
				{
					if ((gc.Column.Key == COL_JOB) ||
						(gc.Column.Key == COL_END1) ||
						(gc.Column.Key == COL_END2) ||
						(gc.Column.Key == COL_CABLEID))
					{
						if (gc.Text.Length == 0)
						{
							bValid = false;
							break;
						}
					}
				}
			}

			if (bValid)
			{
				this.SetWizardButtons(WizardButtons.Next);
			}
			else
			{
				this.SetWizardButtons(WizardButtons.None);
			}
		}
		/// <summary>
		/// Returns the first JobN whose folder "JobN.job" is missing under the download path; with
		/// Job1.job and Job2.job present it gives "Job3".
		/// </summary>
		private string GetNextJobName()
		{
			string strStart = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("DownloadPath", "").ToString();

			int index = 1;
			while (Directory.Exists(Path.Combine(strStart, "Job" + index.ToString() + ".job")))
			{
				index++;
			}

			return "Job" + index.ToString();
		}
		private void InitializeSettings()
		{
			// Clearing first means every activation starts again from the connection data and
			// discards earlier grid edits.
			ds.Tables[TABLE_NAME].Rows.Clear();
			msPath = Jalvinor.TRM.AppSettings.SettingsBase.GetItem("DownloadPath", "").ToString();

			WelcomePage wp = (WelcomePage)this.GetWizard().FindPage("WelcomePage");

			object connectionData = wp.CurrentConnection.Data;
			string sNextJob = GetNextJobName();

			// Data of any other type leaves the table empty.
			if (connectionData is JobClass)
			{
				InitializeJobSettings((JobClass)connectionData, sNextJob);
			}
			else if (connectionData is Dictionary<int, object>)
			{
				InitializeJobArraySettings((Dictionary<int, object>)connectionData, sNextJob);
			}
			else if (connectionData is List<CTrace>)
			{
				InitializeTraceSettings((List<CTrace>)connectionData);
			}

			if (gridJobInfo.Rows.Count > 0)
			{
				// Starts on the fibers column, which Grid_EnterEditMode never lets into edit mode,
				// so nothing is edited until the user moves.
				gridJobInfo.ActiveCell = gridJobInfo.ActiveCell = gridJobInfo.Rows[0].Cells[COL_FIBERS];
			}

			EnableButtons();
		}
		/// <summary>
		/// Adds one row per cable of the active route, with the cable index as row key.
		/// </summary>
		private void InitializeJobSettings(JobClass job, string sNextJob)
		{
			for (int index = 0; index < job.ActiveRoute.Cables.Count; index++)
			{
				DataRow dr = ds.Tables[TABLE_NAME].NewRow();
				ds.Tables[TABLE_NAME].Rows.Add(dr);

				// GetJob reads ActiveCable, so it must be switched before each call.
				job.ActiveCable = job.ActiveRoute.Cables[index];
				GetJob(index, dr, job, sNextJob);
			}
		}
		/// <summary>
		/// Adds one row per dictionary entry; the key is stored so FinalizeJobArraySettings can
		/// fetch the same job again.
		/// </summary>
		private void InitializeJobArraySettings(Dictionary<int, object> jobs, string sNextJob)
		{
			JobClass job;
			DataRow dr;

			foreach (int key in jobs.Keys)
			{
				job = (JobClass)jobs[key];

				dr = ds.Tables[TABLE_NAME].NewRow();
				ds.Tables[TABLE_NAME].Rows.Add(dr);

				GetJob(key, dr, job, sNextJob);
			}
		}
		/// <summary>
		/// Empty job and end names are filled with defaults on the trace objects themselves, not
		/// just in the rows; all traces share one default job name.
		/// </summary>
		private void InitializeTraceSettings(List<CTrace> data)
		{
			this.SuspendLayout();

			CTrace[] traces = data.ToArray();
			String jobName = GetNextJobName();

			for (int nIndex = 0; nIndex < traces.Length; nIndex++)
			{
				DataRow dr = ds.Tables[TABLE_NAME].NewRow();
				ds.Tables[TABLE_NAME].Rows.Add(dr);

				dr[COL_KEY] = nIndex;

				// Fiber 12 at 1550 gives "12 (1550nm)"; the "0000" format pads 850 to "0850nm".
				dr[COL_FIBERS] = traces[nIndex].FiberNumber + " ("
					+ traces[nIndex].Wavelength.ToString("0000") + "nm)";

				if( traces[nIndex].JobSite.Length == 0)
				{
					traces[nIndex].JobSite = jobName;
				}
				dr[COL_JOB] = traces[nIndex].JobSite;

				if (traces[nIndex].EndOneSite.Length == 0)
				{
					traces[nIndex].EndOneSite = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.txtEnd1;
				}
				dr[COL_END1] = traces[nIndex].EndOneSite;

				if (traces[nIndex].EndTwoSite.Length == 0)
				{
					traces[nIndex].EndTwoSite = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.txtEnd2;
				}
				dr[COL_END2] = traces[nIndex].EndTwoSite;

				dr[COL_CABLEID] = traces[nIndex].CableID;
			}

			this.ResumeLayout(false);
		}
		/// <summary>
		/// Every row yields a copy of the one source job, renamed from the row and stripped of
		/// routes so that SetJob adds exactly the row's route and cable. Blank serial numbers on
		/// the copy's first model and its versions become ".". It stops with false at the first row
		/// whose destination file exists.
		/// </summary>
		private bool FinalizeJobSettings(JobClass job)
		{
			newJobs.Clear();
			int nIndex = 0;

			foreach (DataRow dr in ds.Tables[TABLE_NAME].Rows)
			{
				string sJobName = dr[COL_JOB].ToString();

				JobClass nj = new JobClass(job);

				if ((nj.Models.Count > 0) && (nj.Models[0].SerialNumber.Length == 0))
				{
					foreach (string sCalType in nj.Models[0].Versions.Keys)
					{
						if (nj.Models[0].Versions[sCalType].InstrumentSN.Length == 0)
						{
							nj.Models[0].Versions[sCalType].InstrumentSN = ".";
						}
					}

					nj.Models[0].SerialNumber = ".";
				}

				nj.Name = sJobName;
				nj.Routes.Clear();
				newJobs.Add(nIndex, nj);

				if (SetJob((JobClass)newJobs[nIndex], job, dr, false) == false)
				{
					return false;
				}

				nIndex++;
			}

			return true;
		}

		/// <summary>
		/// Same as FinalizeJobSettings, except that each row's source job is looked up by its Key,
		/// and serial numbers are left alone.
		/// </summary>
		private bool FinalizeJobArraySettings(Dictionary<int, object> jobs)
		{
			jobs = new Dictionary<int, object>(jobs);
			newJobs.Clear();

			int nIndex = 0;
			foreach (DataRow dr in ds.Tables[TABLE_NAME].Rows)
			{
				int nJobIndex = Convert.ToInt32(dr[COL_KEY]);
				JobClass job = (JobClass)jobs[nJobIndex];
				string sJobName = dr[COL_JOB].ToString();

				JobClass nj = new JobClass(job);
				nj.Name = sJobName;
				nj.Routes.Clear();
				newJobs.Add(nIndex, nj);

				if (SetJob((JobClass)newJobs[nIndex], job, dr, false) == false)
				{
					return false;
				}

				nIndex++;
			}

			return true;
		}
		/// <summary>
		/// Row edits are written back into the trace at the row's Key, the results folder is
		/// created if needed, and the connection names the trace file inside it. Nothing is changed
		/// when there is no connection, but it still returns true.
		/// </summary>
		private bool FinalizeTraceSettings(CTrace[] traces, WelcomePage wp)
		{
			if (wp.CurrentConnection != null)
			{
				wp.CurrentConnection.FileSavePath = msPath;

				foreach (DataRow dr in ds.Tables[TABLE_NAME].Rows)
				{
					int index = Convert.ToInt32(dr[COL_KEY]);

					traces[index].JobSite = dr[COL_JOB].ToString();
					traces[index].EndOneSite = dr[COL_END1].ToString();
					traces[index].EndTwoSite = dr[COL_END2].ToString();
					traces[index].CableID = dr[COL_CABLEID].ToString();

					string resultsPath = LocationSettings.CreateResultsPathJob(traces[index].JobSite,
						traces[index].EndOneSite + "_" + traces[index].EndTwoSite, traces[index].CableID);

					resultsPath = Path.Combine(msPath, resultsPath);

					if (!Directory.Exists(resultsPath))
					{
						Directory.CreateDirectory(resultsPath);
					}

					traces[index].Filename = wp.CurrentConnection.CreateTraceFileName(resultsPath, traces[index]);
				}
			}

			return true;
		}
		/// <summary>
		/// Fills a row from the job's active route and cable. The fiber cell shows the lowest and
		/// highest distinct fiber numbers: fibers 3, 1, 2, 3 give "1 -&gt; 3", a single fiber gives
		/// "1" and no fibers give an empty cell. The source job's Name is overwritten with its
		/// company name, or with sNextJob when that is empty.
		/// </summary>
		private void GetJob(int nKey, DataRow dr, JobClass job, string sNextJob)
		{
			dr[COL_KEY] = nKey;

			List<int> lfn = new List<int>();

			for (int nIndex = 0; nIndex < job.ActiveCable.Fibers.Count; nIndex++)
			{
				if (!lfn.Contains(job.ActiveCable.Fibers[nIndex].FiberNumber))
				{
					lfn.Add(job.ActiveCable.Fibers[nIndex].FiberNumber);
				}
			}

			lfn.Sort();

			if (lfn.Count > 1)
			{
				dr[COL_FIBERS] = lfn[0].ToString() + " -> " + lfn[lfn.Count - 1].ToString();
			}
			else if (lfn.Count > 0)
			{
				dr[COL_FIBERS] = lfn[0].ToString();
			}
			else
			{
				dr[COL_FIBERS] = String.Empty;
			}

			if (job.Customer.CompanyName.Length == 0)
			{
				job.Name = sNextJob;
			}
			else
			{
				job.Name = job.Customer.CompanyName;
			}
			dr[COL_JOB] = job.Name;

			dr[COL_END1] = job.ActiveRoute.End1;
			dr[COL_END2] = job.ActiveRoute.End2;
			dr[COL_CABLEID] = job.ActiveCable.CableID;
			dr[COL_ROUTEKEY] = job.ActiveRoute.Key;
			dr[COL_CABLEKEY] = job.ActiveCable.Key;
		}
		/// <summary>
		/// Adds to newJob a route named by the two ends if it has none yet, and a cable copied from
		/// the original cable under that route, keyed by cable ID. It then points newJob at
		/// "&lt;base&gt;.atd" inside the results folder. The folder is created before the existence
		/// check, so it remains even when a warning returns false.
		/// </summary>
		private bool SetJob(JobClass newJob, JobClass job, DataRow dr, bool bIsJobKey)
		{
			int key = Convert.ToInt32(dr[COL_KEY]);
			string jobName = dr[COL_JOB].ToString();
			string end1 = dr[COL_END1].ToString();
			string end2 = dr[COL_END2].ToString();
			string cableID = dr[COL_CABLEID].ToString();

			string startStep = dr[COL_ROUTEKEY].ToString();
			string endStep = dr[COL_CABLEKEY].ToString();

			Route route = new Route(end1, end2);
			if (!newJob.Routes.ContainsKey(route.Key))
			{
				newJob.Routes.Add(route);
			}

			Cable cable = new Cable(cableID, job.Routes[startStep].Cables[endStep]);
			if (!(newJob.Routes[route.Key].Cables.ContainsKey(cableID)))
			{
				newJob.Routes[route.Key].Cables.Add(cable);
			}

			string fileName = LocationSettings.CreateFilenameBase(end1, end2, cableID, TestDirections.Bidirectional);
			string path = LocationSettings.CreateResultsPathJob(jobName, end1 + "_" + end2, cableID);
			path = Path.Combine(msPath, path);

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			fileName = Path.Combine(path, fileName) + ".atd";
			if (File.Exists(fileName))
			{
				string sPath = jobName + "/" + end1 + "_" + end2 + "/" + cableID;
				MessageBox.Show(string.Format(TRM.DataDownload.Wizard.Properties.Resources.Error_DestinationExists, sPath), TRM.DataDownload.Wizard.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			newJob.Filename = fileName;

			return true;
		}
		#endregion

		#region Event Handlers - Required

		private void InitializeComponent()
		{
			Infragistics.Win.Appearance AppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance GroupByBoxAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance GroupByBoxBandLabelAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance GroupByBoxPromptAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance gridJobInfo_DisplayLayout_Override_ActiveCellAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance gridJobInfo_DisplayLayout_Override_CardAreaAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance gridJobInfo_DisplayLayout_Override_CellAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobInfoPage));
			Infragistics.Win.Appearance gridJobInfo_DisplayLayout_Override_ReadOnlyCellAppearanceDataBase = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this.gbComplete = new Infragistics.Win.Misc.UltraGroupBox();
			this.gridJobInfo = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.lJobInfo = new Infragistics.Win.Misc.UltraLabel();
			this.lTransfer = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.gbComplete)).BeginInit();
			this.gbComplete.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridJobInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Subtitle = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.Job_Information;
			// 
			// gbComplete
			// 
			this.gbComplete.Controls.Add(this.gridJobInfo);
			this.gbComplete.Controls.Add(this.lJobInfo);
			this.gbComplete.Controls.Add(this.lTransfer);
			resources.ApplyResources(this.gbComplete, "gbComplete");
			this.gbComplete.Name = "gbComplete";
			// 
			// gridJobInfo
			// 
			AppearanceDataBase.BackColor = System.Drawing.SystemColors.Window;
			AppearanceDataBase.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.gridJobInfo.DisplayLayout.Appearance = AppearanceDataBase;
			this.gridJobInfo.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			this.gridJobInfo.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.gridJobInfo.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			GroupByBoxAppearanceDataBase.BackColor = System.Drawing.SystemColors.ActiveBorder;
			GroupByBoxAppearanceDataBase.BackColor2 = System.Drawing.SystemColors.ControlDark;
			GroupByBoxAppearanceDataBase.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			GroupByBoxAppearanceDataBase.BorderColor = System.Drawing.SystemColors.Window;
			this.gridJobInfo.DisplayLayout.GroupByBox.Appearance = GroupByBoxAppearanceDataBase;
			GroupByBoxBandLabelAppearanceDataBase.ForeColor = System.Drawing.SystemColors.GrayText;
			this.gridJobInfo.DisplayLayout.GroupByBox.BandLabelAppearance = GroupByBoxBandLabelAppearanceDataBase;
			this.gridJobInfo.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			GroupByBoxPromptAppearanceDataBase.BackColor = System.Drawing.SystemColors.ControlLightLight;
			GroupByBoxPromptAppearanceDataBase.BackColor2 = System.Drawing.SystemColors.Control;
			GroupByBoxPromptAppearanceDataBase.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			GroupByBoxPromptAppearanceDataBase.ForeColor = System.Drawing.SystemColors.GrayText;
			this.gridJobInfo.DisplayLayout.GroupByBox.PromptAppearance = GroupByBoxPromptAppearanceDataBase;
			this.gridJobInfo.DisplayLayout.MaxColScrollRegions = 1;
			this.gridJobInfo.DisplayLayout.MaxRowScrollRegions = 1;
			gridJobInfo_DisplayLayout_Override_ActiveCellAppearanceDataBase.BackColor = System.Drawing.SystemColors.Window;
			gridJobInfo_DisplayLayout_Override_ActiveCellAppearanceDataBase.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gridJobInfo.DisplayLayout.Override.ActiveCellAppearance = gridJobInfo_DisplayLayout_Override_ActiveCellAppearanceDataBase;
			this.gridJobInfo.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
			this.gridJobInfo.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridJobInfo.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.gridJobInfo.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			gridJobInfo_DisplayLayout_Override_CardAreaAppearanceDataBase.BackColor = System.Drawing.SystemColors.Window;
			this.gridJobInfo.DisplayLayout.Override.CardAreaAppearance = gridJobInfo_DisplayLayout_Override_CardAreaAppearanceDataBase;
			gridJobInfo_DisplayLayout_Override_CellAppearanceDataBase.BorderColor = System.Drawing.Color.Silver;
			gridJobInfo_DisplayLayout_Override_CellAppearanceDataBase.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.gridJobInfo.DisplayLayout.Override.CellAppearance = gridJobInfo_DisplayLayout_Override_CellAppearanceDataBase;
			this.gridJobInfo.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.gridJobInfo.DisplayLayout.Override.CellPadding = 0;
			resources.ApplyResources(appearance13, "appearance13");
			this.gridJobInfo.DisplayLayout.Override.HeaderAppearance = appearance13;
			this.gridJobInfo.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridJobInfo.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			gridJobInfo_DisplayLayout_Override_ReadOnlyCellAppearanceDataBase.BackColor = System.Drawing.SystemColors.Control;
			gridJobInfo_DisplayLayout_Override_ReadOnlyCellAppearanceDataBase.BackColor2 = System.Drawing.SystemColors.Control;
			this.gridJobInfo.DisplayLayout.Override.ReadOnlyCellAppearance = gridJobInfo_DisplayLayout_Override_ReadOnlyCellAppearanceDataBase;
			this.gridJobInfo.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridJobInfo.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.gridJobInfo.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.gridJobInfo.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControlOnLastCell;
			resources.ApplyResources(this.gridJobInfo, "gridJobInfo");
			this.gridJobInfo.Name = "gridJobInfo";
			this.gridJobInfo.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.Grid_EnterEditMode);
			this.gridJobInfo.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_CellChanged);
			this.gridJobInfo.AfterExitEditMode += new System.EventHandler(this.Grid_ExitEditMode);
			this.gridJobInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Grid_KeyDown);
			this.gridJobInfo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Grid_KeyPress);
			this.gridJobInfo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Grid_KeyUp);
			// 
			// lJobInfo
			// 
			resources.ApplyResources(appearance10, "appearance10");
			this.lJobInfo.Appearance = appearance10;
			resources.ApplyResources(this.lJobInfo, "lJobInfo");
			this.lJobInfo.Name = "lJobInfo";
			// 
			// lTransfer
			// 
			resources.ApplyResources(appearance1, "appearance1");
			this.lTransfer.Appearance = appearance1;
			resources.ApplyResources(this.lTransfer, "lTransfer");
			this.lTransfer.Name = "lTransfer";
			// 
			// JobInfoPage
			// 
			this.Controls.Add(this.gbComplete);
			this.Name = "JobInfoPage";
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.JobInfoPage_SetActive);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.Controls.SetChildIndex(this.gbComplete, 0);
			((System.ComponentModel.ISupportInitialize)(this.gbComplete)).EndInit();
			this.gbComplete.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridJobInfo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers - Wizard

		/// <summary>
		/// The page is shown only for the listed instrument models; it names the files the
		/// downloaded jobs and traces are saved to under the download folder.
		/// </summary>
		public override bool DisplayPage(WizardForm pWizard)
		{
			WelcomePage wp = (WelcomePage)pWizard.FindPage("WelcomePage");

			return ((wp.SelectedInstrument == DeviceModel.OPM5D)
				|| (wp.SelectedInstrument == DeviceModel.OLTS5)
				|| (wp.SelectedInstrument == DeviceModel.T400)
				|| (wp.SelectedInstrument == DeviceModel.T500B)
				|| (wp.SelectedInstrument == DeviceModel.OFL200)
				|| (wp.SelectedInstrument == DeviceModel.MINI_OTDR)
				|| (wp.SelectedInstrument == DeviceModel.FOT_930)
				|| (wp.SelectedInstrument == DeviceModel.DTS_8100)
				|| (wp.SelectedInstrument == DeviceModel.SmartOTDR)
				|| (wp.SelectedInstrument == DeviceModel.ST_MINI_OTDR));
		}
		public override void OnWizardNext(WizardPageEventArgs e)
		{
			// Pressing Next while a cell is being edited only commits the edit and stays on the
			// page; a second press is needed to move on.
			if (gridJobInfo.ActiveCell != null)
			{
				if (gridJobInfo.ActiveCell.IsInEditMode)
				{
					gridJobInfo.PerformAction(UltraGridAction.ExitEditMode);
					e.Cancel = true;

					return;
				}
			}

			WelcomePage wp = (WelcomePage)this.GetWizard().FindPage("WelcomePage");
			// The files are named under the download folder, which is where the driver saves.
			wp.CurrentConnection.FileSavePath = msPath;

			if (wp.CurrentConnection.Data is JobClass)
			{
				e.Cancel = (FinalizeJobSettings((JobClass)wp.CurrentConnection.Data) == false);

				if (!e.Cancel)
				{
					// Data is swapped only on success, so on a later pass a single job arrives
					// here as a Dictionary and takes the branch below.
					wp.CurrentConnection.Data = newJobs;
				}
			}
			else if (wp.CurrentConnection.Data is Dictionary<int, object>)
			{
				e.Cancel = (FinalizeJobArraySettings((Dictionary<int, object>)wp.CurrentConnection.Data) == false);

				if (!e.Cancel)
				{
					wp.CurrentConnection.Data = newJobs;
				}
			}
			else if (wp.CurrentConnection.Data is List<CTrace>)
			{
				e.Cancel = (FinalizeTraceSettings(((List<CTrace>)wp.CurrentConnection.Data).ToArray(), wp) == false);
			}

			base.OnWizardNext(e);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Any key other than navigation or Shift puts the current cell into edit mode, so typing
		/// goes straight into the cell.
		/// </summary>
		private void Grid_KeyDown(object sender, KeyEventArgs e)
		{
			if (gridJobInfo.ActiveCell != null && !gridJobInfo.ActiveCell.IsInEditMode)
			{
				if ((e.KeyCode == Keys.Left) ||
					(e.KeyCode == Keys.Right) ||
					(e.KeyCode == Keys.Up) ||
					(e.KeyCode == Keys.Down) ||
					(e.KeyCode == Keys.Tab) ||
					(e.KeyCode == Keys.Shift)||
					(e.KeyCode == Keys.ShiftKey))
				{
					return;
				}

				gridJobInfo.PerformAction(UltraGridAction.EnterEditMode);
			}
		}
		/// <summary>
		/// Swallows a refused character and records that for KeyUp.
		/// </summary>
		private void Grid_KeyPress(object sender, KeyPressEventArgs e)
		{
			mbKeyHandled = (e.Handled = lInvalidChars.Contains(e.KeyChar));
		}
		private void Grid_KeyUp(object sender, KeyEventArgs e)
		{
			e.Handled = mbKeyHandled;
		}
		/// <summary>
		/// Fiber cells are display only; for other cells the label's text is saved and replaced
		/// with the editing hint.
		/// </summary>
		private void Grid_EnterEditMode(object sender, CancelEventArgs e)
		{
			if (gridJobInfo.ActiveCell.Column.Key == COL_FIBERS)
			{
				e.Cancel = true;
				return;
			}

			msPreviousTransferTextValue = lTransfer.Text;
			lTransfer.Text = Jalvinor.TRM.DataDownload.Wizard.Properties.Resources.End_Edit_Mode;
			EnableButtons();
		}
		private void Grid_CellChanged(object sender, CellEventArgs e)
		{
			EnableButtons();
		}
		/// <summary>
		/// Restores the label. For job data it then warns about every row whose job/end1_end2/cable
		/// path repeats an earlier row's, after trimming and upper-casing, so "Site A" and "site a
		/// " collide. The warning does not block Next.
		/// </summary>
		private void Grid_ExitEditMode(object sender, EventArgs e)
		{
			if (msPreviousTransferTextValue.Length > 0)
			{
				lTransfer.Text = msPreviousTransferTextValue;
				msPreviousTransferTextValue = String.Empty;
			}

			WelcomePage wp = (WelcomePage)this.GetWizard().FindPage("WelcomePage");

			List<String> dest = new List<String>();
			string destination;

			if (!(wp.CurrentConnection.Data is List<CTrace>))
			{
				foreach (UltraGridRow gridRow in gridJobInfo.Rows)
				{
					destination = gridRow.Cells[COL_JOB].Value.ToString().Trim().ToUpper() + "/" 
						+gridRow.Cells[COL_END1].Value.ToString().Trim().ToUpper() + "_"
						+ gridRow.Cells[COL_END2].Value.ToString().Trim().ToUpper() + "/"
						+ gridRow.Cells[COL_CABLEID].Value.ToString().Trim().ToUpper();

					if (!dest.Contains(destination))
					{
						dest.Add(destination);
					}
					else
					{
						MessageBox.Show(string.Format(TRM.DataDownload.Wizard.Properties.Resources.Error_DuplicateDestination, destination), TRM.DataDownload.Wizard.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}

			EnableButtons();
		}
		/// <summary>
		/// Runs on every activation, so returning to this page rebuilds the grid from the
		/// connection's current data.
		/// </summary>
		private void JobInfoPage_SetActive(object sender, CancelEventArgs e)
		{
			InitializeSettings();
		}
		#endregion
	}
	#endregion
}
