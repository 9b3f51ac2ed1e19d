/*
 * When a sample compound cell gains focus, stores the cell and its compound, dilution group,
 * separation and compound set in the shared SuperDataSet.SuperSelection. It then refreshes the
 * sample headers, repaints the grid and asks the main form to navigate. ControlsSignal inherits
 * this handler.
 */
using System;
using SourceGrid.Cells.Controllers;
using SourceGrid;


namespace SuperCell
{
    public class ControlsDataFile : CustomEvents
    {
        public ControlsDataFile()
        {
            // when control gets focus, highlight compound and separation
            FocusEntered += delegate (object sender, EventArgs e)
            {
                CellSampleCompoundRoot cell = (CellSampleCompoundRoot)((CellContext)sender).Cell;
                SuperDataSet.SuperSelection.Cell = cell;
                SuperDataSet.SuperSelection.Compound = cell.Compound;
                SuperDataSet.SuperSelection.Dilution = cell.DilutionGroup;
                SuperDataSet.SuperSelection.Separation = cell.Separation;
                SuperDataSet.SuperSelection.CompoundSet = cell.CompoundSet;
                SourceGrid.Grid grid = cell.Grid;
                
                // Walks only the header area, indexed as grid[row, column]: the non-fixed columns
                // crossed with the fixed rows.
                for (int i = grid.FixedColumns; i < grid.ColumnsCount; i++)
                    for (int j = 0; j < grid.FixedRows; j++)
                    {
                        if (grid[j, i] is CellSampleRoot)
                        {
                            ((CellSampleRoot)grid[j, i]).Update(cell.Separation, cell.Compound);
                        }
                    }
                grid.Invalidate();

                //update mass hunter data grid
                MainForm form = (MainForm)cell.Grid.FindForm();
                // Navigation is skipped when the grid is not placed on a form.
                if (form != null) form.NavigateToMassHunterData();
            };
            
        }
        public static readonly ControlsDataFile Default = new ControlsDataFile();
    }
}
