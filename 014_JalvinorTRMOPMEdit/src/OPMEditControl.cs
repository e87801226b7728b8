/*
 * Hosts an editable grid of optical power results bound to an OPMReport's UltraDataSource, and
 * moves measurement cells into it by drag-drop or by DropItem calls from another control of this
 * type. Each wavelength column in the band has a matching column in the "Locations" child band
 * whose Tag is a Hashtable mapping a row index to the OPMItem behind that cell. Drops, clears,
 * duplicate checks and saving all read or change that map. A drop goes through a wavelength check,
 * then PerformDrop, which validates, grows rows, adds and orders columns, and writes items through
 * the report. LoadFile, LoadJob or SetLayout gives the grid its columns, and SaveFile rebuilds the
 * job's single cable from the map and writes it through FbxJobFormatProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.Windows.Controls.ResultsManager;

namespace Jalvinor.TRM.OPMEdit
{
	public partial class OPMEditControl : UserControl
    {
		#region Fields

		private Jalvinor.CF.TestData.LocationData mLocation = new Jalvinor.CF.TestData.LocationData();

		/// <summary>
		/// Selects the band schema used by SetLayout and both FindRow overloads: 1 gives Record and
		/// Fiber columns, 0 (the default branch) adds WaveLength, AZ and ZA, and 2 adds none. It
		/// starts at 1 to match radioButton2, which the designer checks by default.
		/// </summary>
		private int mnLayout = 1;

		private bool mbAllowEdit = true;
        /// <summary>
        /// Row whose Fiber cell was opened by double-click; -1 means no renumbering is due when
        /// edit mode ends.
        /// </summary>
        private int mnActiveRow = -1;
        /// <summary>
        /// Null until a file, job or first drop creates it; Data returns null while it is.
        /// </summary>
        private OPMReport mReport;
        /// <summary>
        /// When true, copies are checked for a fibre already present in this grid.
        /// </summary>
        private bool mbEnforceDataIntegrity;
        private bool mbDataChanged;

		#endregion Fields

		#region Constructors

		public OPMEditControl()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Events

		#region StatusMessage

		public event StatusMessageHandler StatusMessage;
		private void OnStatusMessage(string sMessage)
		{
			if(StatusMessage != null)
				StatusMessage(this, sMessage, 0);
		}
		#endregion

		#region ItemsDropped

		public event ItemsDroppedHandler ItemsDropped;
		private void OnItemsDropped(DroppedItem di)
		{
			if(ItemsDropped != null)
				ItemsDropped(this, di);
		}
		#endregion

		#region GridKeypress

		public event KeyEventHandler GridKeypress;

		private void OnGridKeyPress(KeyEventArgs e)
		{
			if (this.GridKeypress != null)
				this.GridKeypress(this, e);
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Switching editing off also hides the bi-directional option and the paste and delete
		/// items, and collapses the top panel to zero height; drag-over and drop both refuse
		/// changes while it is false.
		/// </summary>
		public bool AllowEdit
		{
			set
			{
				mbAllowEdit = value;
				chkBiDirectional.Visible = mbAllowEdit;
				panel1.Height = (mbAllowEdit) ? 21 : 0;
				PasteItem.Visible = value;
				DeleteItem.Visible = value;
			}
			get { return mbAllowEdit; }
		}

		public bool BiDirectional
		{
			get { return chkBiDirectional.Checked; }
			set { chkBiDirectional.Checked = value; }
		}

        public ToolStripMenuItem CopyItem
        {
            get { return copyToolStripMenuItem; }
        }

        /// <summary>
        /// Null whenever no report is loaded, so callers such as Clear and SaveFile test it first.
        /// </summary>
        public UltraDataSource Data
        {
            get 
            {
                if (mReport == null)
                    return null;
                return mReport.Data; 
            }
        }

        public bool DataChanged
        {
            get { return mbDataChanged; }
            set { mbDataChanged = value; }
        }

        public ToolStripMenuItem DeleteItem
        {
            get { return deleteToolStripMenuItem; }
        }

        public bool EnforceDataIntegrity
        {
            set { mbEnforceDataIntegrity = value; }
            get { return mbEnforceDataIntegrity; }
        }

        public UltraGrid Grid
        {
            get { return dataGrid; }
        }

        public ToolStripMenuItem PasteItem
        {
            get { return pasteToolStripMenuItem; }
        }

        public OPMReport Report
        {
            get { return mReport; }
        }

	    #endregion Properties

		#region Methods

        /// <summary>
        /// Returns true, after showing a message, when a copied cell's fibre already exists in this
        /// grid; cuts, deletes, and copies with EnforceDataIntegrity off always pass. Each dropped
        /// location is compared with every row and every column of its wavelength, so the cost
        /// grows with locations times rows times columns.
        /// </summary>
        private bool CheckCopiedCells(DroppedItem di)
        {
            if (!EnforceDataIntegrity || di.Action != DroppedItem.Actions.Copy)
                return false;

            string sKey;
            int nSuffix;
            Hashtable ht;
            OPMItem item, item2;
            Hashtable ht2;

            foreach (GridLoc loc in di.Locations)
            {
                sKey = loc.Key;
                // The wavelength prefix before "nm", e.g. "1310nm A->Z" gives "1310", so columns
                // of both directions of that wavelength are searched; a key without "nm" is used
                // whole.
                nSuffix = sKey.IndexOf("nm");
                if (nSuffix > 0)
                    sKey = sKey.Substring(0, nSuffix);

                if (loc.Key != "Locations")
                {
                    // The source control's map gives the OPMItem behind the dragged cell, looked
                    // up by its row index.
                    ht = (Hashtable)di.SourceOPMEditControl.Data.Rows[loc.Row].Band.ChildBands["Locations"].Columns[loc.Key].Tag;
                    item = (OPMItem)ht[loc.Row];
                    if (item == null)
                        continue;
                    foreach (UltraDataRow dr in Data.Rows)
                    {
                        foreach (UltraDataColumn col in Data.Band.Columns)
                        {
                            if (col.Key.StartsWith(sKey) 
                                && dr.Band.ChildBands["Locations"].Columns.Exists(col.Key)
                                && dr.Band.ChildBands["Locations"].Columns[col.Key].Tag !=  null)
                            {
                                ht2 = (Hashtable)dr.Band.ChildBands["Locations"].Columns[col.Key].Tag;
                                item2 = (OPMItem)ht2[dr.Index];
                                // A match needs the same fibre number, source file and direction
                                // flag; one match blocks the whole drop, not just that cell.
                                if (item2 != null && 
                                    item2.FiberNumber == item.FiberNumber && 
                                    item2.SourceFile == item.SourceFile && 
                                    item2.IsAZ == item.IsAZ)
                                {
                                    MessageBox.Show(Properties.Resources.Data_Already_Copied);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Used while dragging: compares the text before "nm" in the first dragged cell's column
        /// key with the column under the pointer, e.g. "1310nm A-&gt;Z" over "1550nm A-&gt;Z" fails
        /// because "1550..." does not start with "1310". Away from any cell it allows the drop.
        /// </summary>
        private bool CheckWavelength(DragEventArgs e)
		{
			UIElement ele = dataGrid.DisplayLayout.UIElement.ElementFromPoint(dataGrid.PointToClient(new Point(e.X, e.Y)));
			UltraGridCell cell = ele.GetContext(typeof(UltraGridCell), true) as UltraGridCell;
			if (cell != null)
			{
				SelectedCellsCollection cells = (SelectedCellsCollection)e.Data.GetData(typeof(SelectedCellsCollection));
				if (cells == null || cells.Count == 0)
					return true;
				string sKey = cells[0].Column.Key;
				int nSuffix = sKey.IndexOf("nm");
				string sWavelength = (nSuffix < 0) ? sKey : sKey.Substring(0, nSuffix);

				if (cell.Column.Key.StartsWith(sWavelength))
					return true;
				else
					return false;
			}
			return true;
		}

        /// <summary>
        /// Same prefix test for a DroppedItem, using only its first location and the target cell;
        /// with no locations or no target cell it passes.
        /// </summary>
        private bool CheckWavelengths(DroppedItem di)
        {
            if (di.Locations.Count > 0 && di.ElementOver != null)
            {
                int nSuffix = di.Locations[0].Key.IndexOf("nm");
                string sWavelength = (nSuffix < 0) ? di.Locations[0].Key : di.Locations[0].Key.Substring(0, nSuffix);
                if (!di.ElementOver.Column.Key.StartsWith(sWavelength))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the index of the first row matching the item, by Fiber and Record in layout 1 or
        /// by Fiber and WaveLength in layout 0; layout 2 never matches, and no match gives -1.
        /// </summary>
        private int FindRow(OPMItem item)
		{
			int nRow;

			for (nRow = 0; nRow < Data.Rows.Count; nRow++)
			{
				UltraDataRow dr = Data.Rows[nRow];
				switch (mnLayout)
				{
					case 2:
						break;
					case 1:
						if (Convert.ToInt32(dr["Fiber"]) == item.FiberNumber &&
							Convert.ToInt32(dr["Record"]) == item.Record)
							return nRow;
						break;
					default:
						if (Convert.ToInt32(dr["Fiber"]) == item.FiberNumber &&
							Convert.ToInt32(dr["WaveLength"]) == item.WaveLength)
							return nRow;
						break;
				}
			}
			return -1;
		}

        /// <summary>
        /// Finds or creates the row for a fibre and measurement type: layout 1 matches Fiber and
        /// the Type label, layout 0 returns the first row whatever the fibre, and an unknown
        /// measurement type uses an empty label.
        /// </summary>
        private UltraDataRow FindRow(int nFiberNumber, MeasurementBase measurement)
		{
			UltraDataRow dr;
			string sType = string.Empty;
			if (measurement is LengthMeasurement)
				sType = "Length";
			else if (measurement is ORLMeasurement)
				sType = "ORL";
			else if (measurement is PowerMeasurement)
				sType = "Power";

			for (int nRow = 0; nRow < Data.Rows.Count; nRow++)
			{
				dr = Data.Rows[nRow];
				switch (mnLayout)
				{
					case 2:
						break;
					case 1:
						if (Convert.ToInt32(dr["Fiber"]) == nFiberNumber && 
							dr["Type"].ToString() == sType)
							return dr;
						break;
					default:
						return dr;
				}
			}

			// No row matched, or layout 2 is active: a new row is appended and the Type column is
			// created on first use.
			dr = Data.Rows.Add();
			dr["Fiber"] = nFiberNumber;
			if (!Data.Band.Columns.Exists("Type"))
				Data.Band.Columns.Add("Type");
			dr["Type"] = sType;
			return dr;
		}

		/// <summary>
		/// Both radio buttons share this handler; the chosen layout takes effect only at the next
		/// SetLayout, e.g. through a drop while no report exists.
		/// </summary>
		private void LayoutChanged(object sender, EventArgs e)
		{
			if (radioButton1.Checked)
				mnLayout = 0;
			else
				mnLayout = 1;
        }

        /// <summary>
        /// Unbinds the grid before emptying the rows, then drops the report so the next PerformDrop
        /// builds an empty layout through SetLayout.
        /// </summary>
        public void Clear()
        {
            Grid.DataSource = null;
            if (this.Data != null)
                this.Data.Rows.Clear();
            this.mReport = null;
        }

		/// <summary>
		/// Empties the cell and removes its row index from the column's map, so the item no longer
		/// counts for duplicate checks or saving; a key with no band column is ignored.
		/// </summary>
		public void ClearDataItem(UltraDataRow dr, string sKey, OPMItem item)
		{
            if (dr.Band.Columns.Exists(sKey))
            {
                dr[sKey] = string.Empty;
                if (dr.Band.ChildBands.Count > 0 && dr.Band.ChildBands["Locations"].Columns.Exists(sKey) &&
                    dr.Band.ChildBands["Locations"].Columns[sKey].Tag != null)
                {
                    Hashtable ht = (Hashtable)dr.Band.ChildBands["Locations"].Columns[sKey].Tag;
                    if (ht.ContainsKey(dr.Index))
                        ht.Remove(dr.Index);
                }
            }
		}

        /// <summary>
        /// Runs the wavelength check against the target cell before PerformDrop and raises
        /// ItemsDropped only when both pass.
        /// </summary>
        public void DropItem(DroppedItem di)
        {
            if (CheckWavelengths(di) && PerformDrop(di))
                OnItemsDropped(di);
        }

        /// <summary>
        /// Builds a report from the file, binds it, and orders the wavelength columns by number and
        /// direction after the fixed Fiber and Record columns.
        /// </summary>
        public void LoadFile(string sFileName)
        {
            lblHint.Visible = false;
            btnClear.Visible = false;

            mReport = new OPMReport(sFileName);
            Grid.DataSource = mReport.Data;

            Grid.DisplayLayout.Bands[0].Columns["Fiber"].Header.Fixed = true;
            Grid.DisplayLayout.Bands[0].Columns["Record"].Header.Fixed = true;
            Grid.DisplayLayout.Bands[0].Columns["Record"].Hidden = true;
            SortedList<int, UltraGridColumn> list = new SortedList<int,UltraGridColumn>();
            for (int n = 0; n < Grid.DisplayLayout.Bands[0].Columns.Count; n++)
            {
                string key = Grid.DisplayLayout.Bands[0].Columns[n].Key;
                // Only columns whose key begins with a digit and contains "nm" after it are
                // ordered here.
                if (Char.IsDigit(key[0]))
                {
                    int nIndex = key.IndexOf("nm");
                    if (nIndex > 0)
                    {
                        // Builds an integer sort key from the wavelength and a direction digit:
                        // "1550nm A->Z" gives 15501 and "1550nm Z->A" gives 15502, so both
                        // directions of one wavelength sit together with A->Z first. A repeated
                        // key makes SortedList.Add throw.
                        string direction = (key.EndsWith("A")) ? "2" : "1";
                        key = key.Substring(0, nIndex).Trim() + direction;
                        list.Add(Convert.ToInt32(key), Grid.DisplayLayout.Bands[0].Columns[n]);
                    }
                }
            }
            // Walking the keys in ascending order and moving each column to the last position
            // leaves them sorted left to right.
            for (int n = 0; n < list.Count; n++)
            {
                list[list.Keys[n]].Header.VisiblePosition = Grid.DisplayLayout.Bands[0].Columns.Count;
            }
        }

        /// <summary>
        /// Loads only the first entry flagged IsOPM; with none, the grid keeps its current
        /// contents.
        /// </summary>
        public void LoadFile(List<FileItem> list)
        {
            lblHint.Visible = false;
            btnClear.Visible = false;

            for (int n = 0; n < list.Count; n++)
            {
                if (list[n].IsOPM)
                {
                    LoadFile(list[n].FileName);
                    return;
                }
            }
        }

		/// <summary>
		/// Same column setup as LoadFile, but the report comes from a job and the sort key is the
		/// text before the first space, e.g. a key starting "1310 " gives 1310, with no direction
		/// digit.
		/// </summary>
		public void LoadJob(JobClass job)
        {
            lblHint.Visible = false;
            btnClear.Visible = false;

            mReport = new OPMReport(job);
            Grid.DataSource = mReport.Data;

            Grid.DisplayLayout.Bands[0].Columns["Fiber"].Header.Fixed = true;
            Grid.DisplayLayout.Bands[0].Columns["Record"].Header.Fixed = true;
            Grid.DisplayLayout.Bands[0].Columns["Record"].Hidden = true;
            SortedList<int, UltraGridColumn> list = new SortedList<int, UltraGridColumn>();
            for (int n = 0; n < Grid.DisplayLayout.Bands[0].Columns.Count; n++)
            {
                string key = Grid.DisplayLayout.Bands[0].Columns[n].Key;
                if (Char.IsDigit(key[0]))
                {
                    int nIndex = key.IndexOf(" ");
                    if (nIndex > 0)
                    {
                        key = key.Substring(0, nIndex).Trim();
                        list.Add(Convert.ToInt32(key), Grid.DisplayLayout.Bands[0].Columns[n]);
                    }
                }
            }
            for (int n = 0; n < list.Count; n++)
            {
                list[list.Keys[n]].Header.VisiblePosition = Grid.DisplayLayout.Bands[0].Columns.Count;
            }
        }

        /// <summary>
        /// Applies a drop to this grid and returns false only when a duplicate copy is found.
        /// Source cells are read from the source control's grid and map, placed on target rows from
        /// RowOver downward, and written through the report once all have been processed.
        /// </summary>
        public bool PerformDrop(DroppedItem di)
        {
            // With no report yet, builds an empty band for the current layout so the drop has
            // columns to fill.
            if (mReport == null)
                SetLayout();

            if (CheckCopiedCells(di))
                return false;

            UltraGridCell ces = di.ElementOver;
            int nCurrentRow = -1;
            // The target row starts one before RowOver and advances on every new source row, so
            // the first source row lands on RowOver: RowOver 3 gives rows 3, 4, 5. A negative
            // RowOver is not decremented, so the first row becomes 0.
            int nCurrentFiber = di.RowOver;
            if (nCurrentFiber >= 0)
                nCurrentFiber--;

            List<CopiedItem> items = new List<CopiedItem>();
            // Refilled below with the source cells that get recoloured.
            di.SourceCells.Clear();
            foreach (GridLoc loc in di.Locations)
            {
                UltraGridCell source = di.SourceOPMEditControl.Grid.Rows[loc.Row].Cells[loc.Col];

                // Cells with no Locations column, such as Fiber, are skipped.
                if (di.SourceOPMEditControl.Data.Rows[loc.Row].Band.ChildBands["Locations"].Columns.Exists(loc.Key))
                {
                    Hashtable ht = (Hashtable)di.SourceOPMEditControl.Data.Rows[loc.Row].Band.ChildBands["Locations"].Columns[loc.Key].Tag;
                    OPMItem item = (OPMItem)ht[loc.Row];

                    string key = source.Column.Key;
                    // Only the first cell of each source row takes the column under the pointer
                    // and moves to the next target row; later cells of that row keep their source
                    // column key.
                    if (nCurrentRow != source.Row.Index)
                    {
                        if (ces != null)
                            key = ces.Column.Key;
                        nCurrentFiber++;
                        // Rows grow ten at a time, numbered on from the target index: with 5 rows
                        // and target index 5, rows with Fiber 6 to 15 are added.
                        if (nCurrentFiber + 1 > Data.Rows.Count)
                            for (int n = 0; n < 10; n++)
                            {
                                UltraDataRow dr2 = Data.Rows.Add();
                                dr2["Fiber"] = nCurrentFiber + 1 + n;
                            }
                        nCurrentRow = source.Row.Index;
                    }
                    int nSuffix = key.IndexOf("nm");
                    string sWavelength = (nSuffix < 0) ? key : key.Substring(0, nSuffix);
                    // A missing wavelength column is created with its sort tag, and with
                    // bi-directional on, its opposite direction is created too, e.g. dropping into
                    // "1310nm A->Z" also adds "1310nm Z->A".
                    if (!Data.Band.Columns.Exists(key))
                    {
                        AddColumn(sWavelength, key);
                        if (chkBiDirectional.Checked)
                        {
                            string opposite = string.Empty;
                            if (key.EndsWith("A->Z"))
                            {
                                opposite = sWavelength + "nm Z->A";
                            }
                            else
                            {
                                opposite = sWavelength + "nm A->Z";
                            }

                            if (!Data.Band.Columns.Exists(key))
                                AddColumn(sWavelength, key);
                            if (!Data.Band.Columns.Exists(opposite))
                                AddColumn(sWavelength, opposite);
                        }
                    }
                    // Reorders visible columns after every cell because a column may just have
                    // been added.
                    SortColumns();
                    // Items are only collected here and written after the loop, so in a move within
                    // one grid all sources are cleared before any target is set and a moved value
                    // is not wiped by a later source clear.
                    if (di.Action != DroppedItem.Actions.Delete)
                        items.Add(new CopiedItem(Data.Rows[nCurrentFiber], 
                            key, 
                            item, 
                            di.SourceOPMEditControl.Grid.DisplayLayout.Rows[source.Row.Index].Cells[source.Column.Key].Appearance.BackColor));
                    // Move and Delete clear the source cell; Copy leaves it.
                    if (di.Action != DroppedItem.Actions.Copy)
                        ClearDataItem(di.SourceOPMEditControl.Data.Rows[source.Row.Index], source.Column.Key, item);
                    if (di.Action != DroppedItem.Actions.Delete)
                    {
                        // Moved or copied source cells are painted with the drop colour and
                        // deselected.
                        source.Appearance.BackColor = di.Colour;
                        source.Selected = false;
                        di.SourceCells.Add(source);
                    }
                }
            }
            // Writes each collected item into the report at its target row and column and paints
            // the target cell the same colour.
            foreach (CopiedItem item in items)
            {
                mReport.SetDataItem(item.Row, item.Key, item.Item);
                Grid.DisplayLayout.Rows[item.Row.Index].Cells[item.Key].Appearance.BackColor = di.Colour;
            }

            return true;   
        }

        /// <summary>
        /// The Tag becomes the sort key read by SortColumns: the wavelength plus 1 for keys ending
        /// in "A" and 0 otherwise, e.g. "1310nm A-&gt;Z" gives 13100 and "1310nm Z-&gt;A" gives
        /// 13101.
        /// </summary>
        private void AddColumn(string sWavelength, string sKey)
        {
            UltraDataColumn col = Data.Band.Columns.Add(sKey);
            sWavelength += (sKey.EndsWith("A")) ? "1" : "0";
            col.Tag = Convert.ToInt32(sWavelength);
        }

        /// <summary>
        /// Orders band columns from index 2 on by their integer Tag and places them after the first
        /// two positions, e.g. tags 15500, 13101, 13100 end up as 13100, 13101, 15500. Columns
        /// without an int Tag, such as layout 0's WaveLength, AZ and ZA, are left in place; tagged
        /// columns need distinct Tags, or SortedList.Add throws.
        /// </summary>
        private void SortColumns()
        {
            SortedList<int, string> list = new SortedList<int, string>();
            for (int n = 2; n < Data.Band.Columns.Count; n++)
            {
                if (Data.Band.Columns[n].Tag is int)
                    list.Add((int)Data.Band.Columns[n].Tag, Data.Band.Columns[n].Key);
            }
            for (int n = 0; n < list.Values.Count; n++)
            {
                if (Grid.DisplayLayout.Bands[0].Columns.Exists(list.Values[n]))
                    Grid.DisplayLayout.Bands[0].Columns[list.Values[n]].Header.VisiblePosition = 2 + n;
            }
        }
  
        /// <summary>
        /// Rebuilds the active route of the given report's job from this grid and writes the job to
        /// the report's file name; with no data, nothing is built or written.
        /// </summary>
        internal void SaveFile(OPMReport opmReport)
        {
            if (this.Data != null)
            {
                // A fresh cable with the active cable's ID; it replaces every cable of the active
                // route below.
                Cable cable = new Cable(opmReport.Job.ActiveCable.CableID);

                // Set once any row contributes a non-power measurement and stays set for later
                // rows; it also decides whether the cable rules are copied.
                bool hasFibers = false;
                foreach (UltraDataRow dr in this.Data.Rows)
                {
                    Fiber fiber = null;
                    foreach (UltraDataColumn col in this.Data.Band.Columns)
                    {
                        if (dr.Band.ChildBands["Locations"].Columns.Exists(col.Key) && 
                            dr.Band.ChildBands["Locations"].Columns[col.Key].Tag != null)
                        {
                            Hashtable items = (Hashtable)dr.Band.ChildBands["Locations"].Columns[col.Key].Tag;
                            OPMItem item = (OPMItem)items[dr.Index];
                            if (item != null)
                            {
                                // The first item found in a row creates its Fiber from the Fiber
                                // cell with that item's fibre type and copies every non-power
                                // measurement of that item's fibre, so only power results come
                                // from the grid cells.
                                if (fiber == null)
                                {
                                    fiber = new Fiber(Convert.ToInt32(dr["Fiber"]));
                                    fiber.FiberType = item.FiberItem.FiberType;
                                    for (int n = 0; n < item.FiberItem.Measurements.Count; n++)
                                    {
                                        if (!(item.FiberItem.Measurements[n] is PowerMeasurement))
                                        {
                                            fiber.Measurements.Add(item.FiberItem.Measurements[n]);
                                            hasFibers = true;
                                        }
                                    }
                                    if (hasFibers)
                                    {
                                        fiber.FiberTypeActualInfo = item.FiberItem.FiberTypeActualInfo;
                                        fiber.TestMethod = item.FiberItem.TestMethod;
                                    }
                                }
                                // Each mapped cell becomes one power measurement; a key ending in
                                // "Z" (A->Z) is stored as AtoB, any other as BtoA.
                                PowerMeasurement measurement = new PowerMeasurement(item.WaveLength, item.Value, item.Reference);
                                if (item.UnknownReference)
                                    measurement.UnknownReference = true;
                                measurement.Direction = (col.Key.EndsWith("Z")) ? 
                                    TestDirections.AToZ : 
                                    TestDirections.ZToA;
                                measurement.TimeStamp = item.TimeStamp;
                                fiber.Measurements.Add(measurement);
                            }
                        }
                    }
                    if (fiber != null)
                        cable.Fibers.Add(fiber);
                }
                if (hasFibers)
                {
                    for (int n = 0; n < opmReport.Job.ActiveCable.Rules.Count; n++)
                        cable.Rules.Add(opmReport.Job.ActiveCable.Rules[n]);
                }
                // The route ends up holding this single cable.
                opmReport.Job.ActiveRoute.Cables.Clear();
                opmReport.Job.ActiveRoute.Cables.Add(cable);

                // ensure directory exists
                string directory = System.IO.Path.GetDirectoryName(opmReport.FileName);
                // Creates the folder when missing so the file can be created on a new path.
                if (!System.IO.Directory.Exists(directory))
                    System.IO.Directory.CreateDirectory(directory);

                // The job is written to a .tmp file beside the target first, and the existing file
                // is replaced only once that write has finished, so a failed save keeps it.
                string sTempFileName = opmReport.FileName + ".tmp";
                using (System.IO.Stream stream = System.IO.File.Create(sTempFileName))
                {
                    FbxJobFormatProvider fbx = new FbxJobFormatProvider();
                    opmReport.Job.Filename = opmReport.FileName;
                    fbx.Save(opmReport.Job, stream, true);
                    stream.Close();
                }
                if (System.IO.File.Exists(opmReport.FileName))
                    System.IO.File.Delete(opmReport.FileName);
                System.IO.File.Move(sTempFileName, opmReport.FileName);
            }
        }

		/// <summary>
		/// Resets the band to the columns of the current layout, creating an empty report first if
		/// none exists; all rows and columns are discarded.
		/// </summary>
		public void SetLayout()
        {
            lblHint.Visible = false;
            if (this.mReport == null)
            {
                this.mReport = new OPMReport();
                Grid.DataSource = this.mReport.Data;
            }

            // Child bands are cleared before rows and columns so the Locations maps of the old
            // layout go with them.
            foreach (UltraDataRow dr in this.Data.Rows)
                dr.Band.ChildBands.Clear();
            this.Data.Rows.Clear();
            this.Data.Band.Columns.Clear();
            switch (this.mnLayout)
            {
                case 1:
                    this.Data.Band.Columns.Add("Record", Type.GetType("System.Int32"));
                    this.Data.Band.Columns.Add("Fiber", Type.GetType("System.Int32"));
                    break;
                case 2:
                    break;
                default:
                    this.Data.Band.Columns.Add("Record", Type.GetType("System.Int32"));
                    this.Data.Band.Columns.Add("Fiber", Type.GetType("System.Int32"));
                    this.Data.Band.Columns.Add("WaveLength");
                    this.Data.Band.Columns.Add("AZ");
                    this.Data.Band.Columns.Add("ZA");
                    break;
            }
            // Fiber and Record stay fixed at the left and Record is hidden, as in LoadFile and
            // LoadJob.
            Grid.DisplayLayout.Bands[0].Columns["Fiber"].Header.Fixed = true;
            Grid.DisplayLayout.Bands[0].Columns["Record"].Header.Fixed = true;
            Grid.DisplayLayout.Bands[0].Columns["Record"].Hidden = true;
        }

		#endregion Methods

		#region Event Handlers

		private void btnClear_Click(object sender, EventArgs e)
		{
			this.Clear();
		}

		/// <summary>
		/// Tags the first selected cell with this control so the drop target can find the source
		/// grid, then drags the whole selected cell collection.
		/// </summary>
		private void dataGrid_SelectionDrag(object sender, System.ComponentModel.CancelEventArgs e)
		{
			dataGrid.Selected.Cells[0].Tag = this;
			dataGrid.DoDragDrop(dataGrid.Selected.Cells, DragDropEffects.Move);
		}

		/// <summary>
		/// Scrolls one line when the pointer is within 20 pixels of the top or bottom edge, and
		/// refuses the drop while editing is off or the column under the pointer has another
		/// wavelength.
		/// </summary>
		private void dataGrid_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;

			UltraGrid grid = sender as UltraGrid;
			Point p = grid.PointToClient(new Point(e.X, e.Y));
			if (p.Y < 20)
				dataGrid.ActiveRowScrollRegion.Scroll(RowScrollAction.LineUp);
			else if(p.Y > grid.Height - 20)
				dataGrid.ActiveRowScrollRegion.Scroll(RowScrollAction.LineDown);

			if (!AllowEdit || !this.CheckWavelength(e))
			{
				e.Effect = DragDropEffects.None;
			}
			else
				e.Effect = DragDropEffects.Move;
		}

		/// <summary>
		/// Dropping within the same parent key counts as a move and across keys as a copy. The
		/// status message reports every dragged location, even when PerformDrop refuses the drop.
		/// </summary>
		private void dataGrid_DragDrop(object sender, DragEventArgs e)
		{
			if (!AllowEdit)
				return;

			SelectedCellsCollection cells = (SelectedCellsCollection)e.Data.GetData(typeof(SelectedCellsCollection));
            if (cells == null || cells.Count == 0)
            {
                MessageBox.Show(Properties.Resources.No_Cells_Selected + "\n" + Properties.Resources.Please_Select_Cells);
                return;
            }
            OPMEditControl source = (OPMEditControl)cells[0].Tag;

			UIElement ele = dataGrid.DisplayLayout.UIElement.ElementFromPoint(dataGrid.PointToClient(new Point(e.X, e.Y)));
			UltraGridCell dest = ele.GetContext(typeof(UltraGridCell), true) as UltraGridCell;
			string sSource = ((OPMEdit2)source.Parent).Key;
			string sTarget = ((OPMEdit2)this.Parent).Key;
			DroppedItem.Actions nAction = (sSource == sTarget) ? DroppedItem.Actions.Move : DroppedItem.Actions.Copy;
			DroppedItem di = new DroppedItem(sSource, sTarget, source, dest, nAction, DroppedItem.GetLocations(cells));

			if (this.PerformDrop(di))
				OnItemsDropped(di);
			OnStatusMessage(di.Locations.Count.ToString() + " cells dropped");
		}

		/// <summary>
		/// Only Fiber cells stay in edit mode; any other cell leaves it at once.
		/// </summary>
		private void dataGrid_AfterEnterEditMode(object sender, EventArgs e)
		{
			if (dataGrid.ActiveCell.Column.Key != "Fiber")
				dataGrid.PerformAction(UltraGridAction.ExitEditMode);
		}

		/// <summary>
		/// Renumbers fibres from the edited row down: that row keeps its new value and each later
		/// row gets the previous one plus 1, e.g. setting row 3 to 20 makes rows 4 and 5 into 21
		/// and 22. A value of 0 or less leaves the next row unchanged, and counting resumes from
		/// that row's own number.
		/// </summary>
		private void dataGrid_AfterExitEditMode(object sender, EventArgs e)
		{
			dataGrid.PerformAction(UltraGridAction.ExitEditMode);
			int nFiber = -1;
			if(mnActiveRow >= 0)
			{
				for (int n = mnActiveRow; n < dataGrid.Rows.Count; n++)
				{
					UltraGridRow row = dataGrid.Rows[n];
					int nCurrent = Convert.ToInt32(row.Cells["Fiber"].Value);
					if (nFiber > 0)
					{
						nCurrent = nFiber + 1;
						row.Cells["Fiber"].Value = nCurrent;
					}
					nFiber = nCurrent;
				}
			}
			// Reset so a later exit from edit mode without a double-click renumbers nothing.
			mnActiveRow = -1;
		}

		/// <summary>
		/// Records the row so AfterExitEditMode knows where renumbering starts.
		/// </summary>
		private void dataGrid_DoubleClickCell(object sender, DoubleClickCellEventArgs e)
		{
			if (AllowEdit && e.Cell.Column.Key == "Fiber")
			{
				dataGrid.PerformAction(UltraGridAction.EnterEditMode);
				mnActiveRow = e.Cell.Row.Index;
			}
		}

		private void dataGrid_KeyDown(object sender, KeyEventArgs e)
		{
			this.OnGridKeyPress(e);
		}

		/// <summary>
		/// A right click makes the cell under the pointer active before the context menu opens;
		/// clicking off any cell clears the active cell.
		/// </summary>
		private void dataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				dataGrid.Focus();
				UIElement ele = dataGrid.DisplayLayout.UIElement.ElementFromPoint(e.Location);
				if (ele != null)
				{
					UltraGridCell cell = ele.GetContext(typeof(UltraGridCell), true) as UltraGridCell;
					dataGrid.ActiveCell = cell;
				}
			}
		}

		/// <summary>
		/// Turns whole-row selections into selections of their data cells, leaving out ID, Record
		/// and Fiber, so a selected row can be dragged like a cell range.
		/// </summary>
		private void dataGrid_MouseUp(object sender, MouseEventArgs e)
		{
			List<UltraGridCell> cells = new List<UltraGridCell>();
            for (int nRow = 0; nRow < dataGrid.Selected.Rows.Count; nRow++)
            {
                UltraGridRow row = dataGrid.Selected.Rows[nRow];
                for (int n = 0; n < row.Cells.Count; n++)
                {
                    string key = row.Cells[n].Column.Key;
                    if (key != "ID" && key != "Record" && key != "Fiber")
                        cells.Add(row.Cells[n]);
                }
            }
            for (int n = 0; n < cells.Count; n++)
            {
                cells[n].Selected = true;
            }
		}

        private void dataGrid_Resize(object sender, EventArgs e)
        {
            this.ShowDropLabel();
        }

        /// <summary>
        /// Centres the hint label in the control while it is visible; called on every grid resize.
        /// </summary>
        internal void ShowDropLabel()
        {
            if (lblHint.Visible)
            {
                lblHint.Left = (this.Width / 2) - (lblHint.Width / 2);
                lblHint.Top = (this.Height / 2) - (lblHint.Height / 2);
            }
        }
 
		#endregion Event Handlers
	}
}
