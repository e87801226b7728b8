/*
 * Carries drag-and-drop and copy data between grid editors. GetLocations turns a grid selection
 * into GridLoc entries, sorted by row and then by name-column number. Those locations go into a
 * DroppedItem, which also records the source and destination keys, the source editor, the cell
 * under the drop and the action. Building a DroppedItem strips "Fiber" and "Locations" cells from
 * the list and picks a random light colour for it. CopiedItem pairs a data row, key and item with
 * a source colour for pasting.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using System.Drawing;

namespace Jalvinor.TRM.OPMEdit
{
    /// <summary>
    /// Message sent when items are dropped
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="di">Info about the Items being dropped</param>
    public delegate void ItemsDroppedHandler(object sender, DroppedItem di);

    /// <summary>
    /// Locations of items to drop on Grid
    /// </summary>
    public class GridLoc
    {
        private int nRow;
        private int nCol;
        public int Row
        {
            get { return nRow; }
            set { nRow = value; }
        }
        public int Col
        {
            get { return nCol; }
            set { nCol = value; }
        }
        public string Key
        {
            get { return sKey; }
            set { sKey = value; }
        }
        /// <summary>
        /// Defaults to empty, so the two-argument constructor leaves a non-null key for the
        /// comparisons in SortLocations and the DroppedItem constructor.
        /// </summary>
        private string sKey = string.Empty;

        /// <summary>
        /// Key stays empty, and an empty key has no "nm", so SortLocations orders such entries by
        /// Col.
        /// </summary>
        public GridLoc(int nRow, int nCol)
        {
            Row = nRow;
            Col = nCol;
        }
        public GridLoc(int nRow, int nCol, string sKey)
        {
            Row = nRow;
            Col = nCol;
            Key = sKey;
        }
    }
    /// <summary>
    /// Item being dragged and dropped
    /// </summary>
    public class DroppedItem
    {
        private List<GridLoc> locs = new List<GridLoc>();
        private UltraGridCell uieOver;
        /// <summary>
        /// Stays -1 unless the constructor is given a cell, so -1 marks a drop that is not over any
        /// row.
        /// </summary>
        private int nRowOver = -1;
        private string sSourceKey = string.Empty;
        private string sDestKey = string.Empty;
        private OPMEditControl opmEditControl;
        private Actions eAction;
        private List<UltraGridCell> lSourceCells = new List<UltraGridCell>();
        /// <summary>
        /// There is no setter, so each DroppedItem keeps the colour chosen in its constructor.
        /// </summary>
        private Color hColour = Color.White;

        #region Public Accessors
        public string SourceKey
        {
            get { return sSourceKey; }
            set { sSourceKey = value; }
        }
        public string DestKey
        {
            get { return sDestKey; }
            set { sDestKey = value; }
        }
        public OPMEditControl SourceOPMEditControl
        {
            get { return opmEditControl; }
            set { opmEditControl = value; }
        }
        public UltraGridCell ElementOver
        {
            get { return uieOver; }
            set { uieOver = value; }
        }
        public List<UltraGridCell> SourceCells
        {
            get { return lSourceCells; }
        }
        public Actions Action
        {
            get { return eAction; }
            set { eAction = value; }
        }
        public int RowOver
        {
            get { return nRowOver; }
            set { nRowOver = value; }
        }
        public List<GridLoc> Locations
        {
            get { return locs; }
        }
        public Color Colour
        {
            get { return hColour; }
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sSourceKey">Key for the source data</param>
        /// <param name="sDestKey">Key for the destination data</param>
        /// <param name="opmEditControl">Source OPMEditControl</param>
        /// <param name="uieOver">Element over which items were dropped</param>
        /// <param name="eAction">Drop action</param>
        /// <param name="locations">List of locations</param>
        public DroppedItem(string sSourceKey, string sDestKey, OPMEditControl opmEditControl, UltraGridCell uieOver, Actions eAction, List<GridLoc>  locations)
        {
            SourceKey = sSourceKey;
            DestKey = sDestKey;
            SourceOPMEditControl = opmEditControl;
            ElementOver = uieOver;
            Action = eAction;
            if (uieOver != null)
            {
                RowOver = uieOver.Row.Index;
            }
            // Seeded from the current tick count and used only for the colour chosen at the end of
            // the constructor.
            Random r = new Random((int)DateTime.Now.Ticks);

            // locs now refers to the caller's list itself, so the removals below also change that
            // list.
            locs = locations;
            // Matches are gathered first and removed in a second loop, because removing inside the
            // index loop would shift later entries down and skip the one after each removal.
            List<GridLoc> loc_test = new List<GridLoc>();
            for (int i = 0; i < locs.Count; i++)
            {
                if (locs[i].Key == "Fiber" || locs[i].Key == "Locations")
                    loc_test.Add(locs[i]);
            }
            for (int i = 0; i < loc_test.Count; i++)
            {
                locs.Remove(loc_test[i]);
            }
            // Random.Next excludes its upper bound, so each channel falls in 128..254, which gives
            // a light tint; for example, draws of 200, 130 and 250 give RGB(200,130,250).
            hColour = Color.FromArgb(r.Next(128, 255), r.Next(128, 255), r.Next(128, 255));
        }
        /// <summary>
        /// Fill locations from the highlighted cells in the passed in selection
        /// </summary>
        /// <param name="SelCells">SelectedCellsCollection of source items</param>
        public static List<GridLoc> GetLocations(SelectedCellsCollection SelCells)
        {
            // The order in which the collection yields the cells does not matter, because the list
            // is sorted before it is returned.
            List<GridLoc> loc = new List<GridLoc>();
            foreach (UltraGridCell ugc in SelCells)
            {
                loc.Add(new GridLoc(ugc.Row.Index, ugc.Column.Index,ugc.Column.Key));
            }
            loc.Sort(SortLocations);
            return loc;
        }
        /// <summary>
        /// Sort the Locations.
        /// </summary>
        /// <param name="a">GridLoc a</param>
        /// <param name="b">GridLoc b></param>
        /// <returns>Sort code: -1, 0, 1</returns>
        private static int SortLocations(GridLoc a, GridLoc b)
        {
            if (a.Row == b.Row)
            {
                // Sort name fields by number; in OPM each name field has a key='[n]nm' where n is the column number.
                int a_loc = a.Key.IndexOf("nm");
                int b_loc = b.Key.IndexOf("nm");
                // IndexOf gives -1 when "nm" is absent and 0 when the key starts with it, so both
                // keys need digits before "nm" to be compared by number. For example, "10nm" and
                // "2nm" give 10 and 2, so "2nm" sorts first. If only one key has the suffix, both
                // fall back to Col.
                if (a_loc > 0 && b_loc > 0)
                {
                    // Convert.ToInt32 throws a FormatException when the text before "nm" is not an
                    // integer, which ends the whole Sort call.
                    int column_A = Convert.ToInt32(a.Key.Substring(0, a_loc));
                    int column_B = Convert.ToInt32(b.Key.Substring(0, b_loc));
                    return column_A.CompareTo(column_B);
                }
                else
                    return a.Col.CompareTo(b.Col);
            }
            else
                return a.Row.CompareTo(b.Row);
        }
        public enum Actions
        {
            Copy,
            Move,
            Delete
        }
    }
    /// <summary>
    /// Item being copied (and pasted)
    /// </summary>
    public class CopiedItem
    {
        UltraDataRow dr;
        string sKey = string.Empty;
        OPMItem oItem;
        Color hSourceColour = Color.White;
        public UltraDataRow Row
        {
            get { return dr; }
            set { dr = value; }
        }
        public string Key
        {
            get { return sKey; }
            set { sKey = value; }
        }
        public OPMItem Item
        {
            get { return oItem; }
            set { oItem = value; }
        }
        public Color SourceColour
        {
            get { return hSourceColour; }
            set { hSourceColour = value; }
        }
        public CopiedItem(UltraDataRow dr, string sKey, OPMItem oItem, Color hSourceColour)
        {
            Row = dr;
            Key = sKey;
            Item = oItem;
            SourceColour = hSourceColour;
        }
    }
}
