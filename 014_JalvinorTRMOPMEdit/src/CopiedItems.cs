/*
 * Holds the editor that cells were copied from and the grid locations of the cells selected in its
 * grid, read once by the constructor and exposed read-only.
 */
using System.Collections.Generic;

namespace Jalvinor.TRM.OPMEdit
{
    public class CopiedItems
    {
        private OPMEdit2 sourceEditor;

        private List<GridLoc> selectedCells;

        public CopiedItems(OPMEdit2 editor)
        {
            this.sourceEditor = editor;
            // The editor's grid container and grid must already exist, since the selection is read
            // here and at no later point.
            this.selectedCells = DroppedItem.GetLocations(this.sourceEditor.GridContainer.Grid.Selected.Cells);
        }

        public OPMEdit2 SourceEditor
        {
            get { return this.sourceEditor; }
        }

        public List<GridLoc> SelectedCells
        {
            get { return this.selectedCells; }
        }
    }
}
