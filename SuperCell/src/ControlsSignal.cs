/*
 * Signal cells run the data file focus handler, then store their signal in SuperSelection.
 */
using System;
using SourceGrid.Cells.Controllers;
using SourceGrid;

namespace SuperCell
{
    public class ControlsSignal : ControlsDataFile
    {
        public ControlsSignal()
        {
            // when control gets focus, select the signal
            FocusEntered += delegate (object sender, EventArgs e)
            {
                CellSignalRoot cell = (CellSignalRoot)((CellContext)sender).Cell;
                SuperDataSet.SuperSelection.Signal = cell.Signal;
            };

        }

        public static readonly ControlsSignal Default = new ControlsSignal();

    }
}
