/*
 * Lists standards as grid rows: a check box for Selected, the rule's category and name, and the
 * image of its last grade. Add keeps one item per rule key and preselects rules that are already
 * attached to the cable. Clicking the check box toggles Selected and raises CheckboxChanged; a
 * click elsewhere on a row raises RuleSelect. Both events pass the RuleItem as sender.
 * RefreshGrid rebuilds the rows from Items; UpdateGrid refreshes check boxes and grades in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvinor.TRM.RulesSelection
{
    public class RulesListControl : UserControl
    {
        private DataGridView grid;
        private DataGridViewCheckBoxColumn colSelected;
        private DataGridViewTextBoxColumn colCategory;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewImageColumn colResult;
        private List<RuleItem> mItems = new List<RuleItem>();

        public event MouseEventHandler CheckboxChanged;
        public event MouseEventHandler RuleSelect;

        public RulesListControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            grid = new DataGridView();
            colSelected = new DataGridViewCheckBoxColumn();
            colCategory = new DataGridViewTextBoxColumn();
            colName = new DataGridViewTextBoxColumn();
            colResult = new DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)grid).BeginInit();
            SuspendLayout();
            colSelected.HeaderText = string.Empty;
            colSelected.Width = 24;
            colCategory.HeaderText = Properties.Resources.ColCat;
            colCategory.Width = 80;
            colName.HeaderText = Properties.Resources.ColName;
            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colResult.HeaderText = Properties.Resources.ColPF;
            colResult.Width = 50;
            colResult.DefaultCellStyle.NullValue = null;
            grid.Columns.AddRange(new DataGridViewColumn[] { colSelected, colCategory, colName, colResult });
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.BackgroundColor = SystemColors.Window;
            grid.Name = "grid";
            grid.CellMouseClick += new DataGridViewCellMouseEventHandler(grid_CellMouseClick);
            Controls.Add(grid);
            Name = "RulesListControl";
            Size = new Size(300, 150);
            ((System.ComponentModel.ISupportInitialize)grid).EndInit();
            ResumeLayout(false);
        }

        public List<RuleItem> Items { get { return mItems; } }

        /// <summary>
        /// Adds the item unless a rule with the same key is listed; a rule whose key is among the
        /// cable's attached rules starts selected.
        /// </summary>
        public void Add(RuleItem item, List<string> attachedRuleKeys)
        {
            foreach (RuleItem existing in mItems)
            {
                if (existing.Rule.Key == item.Rule.Key)
                    return;
            }
            item.Selected = attachedRuleKeys != null && attachedRuleKeys.Contains(item.Rule.Key);
            mItems.Add(item);
        }

        public void Clear()
        {
            mItems.Clear();
            grid.Rows.Clear();
        }

        public void RefreshGrid()
        {
            grid.Rows.Clear();
            foreach (RuleItem item in mItems)
            {
                int n = grid.Rows.Add(item.Selected, item.Rule.RuleType.ToString(), item.Rule.Name, RulesSelection.GetImage(item.Result));
                grid.Rows[n].Tag = item;
            }
        }

        public void UpdateGrid()
        {
            if (grid.Rows.Count != mItems.Count)
            {
                RefreshGrid();
                return;
            }
            for (int i = 0; i < mItems.Count; i++)
            {
                grid.Rows[i].Cells[colSelected.Index].Value = mItems[i].Selected;
                grid.Rows[i].Cells[colResult.Index].Value = RulesSelection.GetImage(mItems[i].Result);
            }
        }

        /// <summary>
        /// Highlights the row of the rule with this key, or clears the highlight when none has it.
        /// </summary>
        public void SelectRule(string key)
        {
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (((RuleItem)row.Tag).Rule.Key == key)
                {
                    row.Selected = true;
                    grid.FirstDisplayedScrollingRowIndex = row.Index;
                }
            }
        }

        public void SetSelectAll(bool select)
        {
            foreach (RuleItem item in mItems)
                item.Selected = select;
            UpdateGrid();
        }

        private void grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || !Enabled)
                return;
            RuleItem item = (RuleItem)grid.Rows[e.RowIndex].Tag;
            MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
            if (e.ColumnIndex == colSelected.Index)
            {
                item.Selected = !item.Selected;
                grid.Rows[e.RowIndex].Cells[colSelected.Index].Value = item.Selected;
                if (CheckboxChanged != null)
                    CheckboxChanged(item, args);
            }
            else if (RuleSelect != null)
            {
                RuleSelect(item, args);
            }
        }
    }
}
