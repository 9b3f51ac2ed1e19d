/*
 * Base for subbox cells: passes the dilution group down and attaches the shared ControlsSubbox
 * controller.
 */
using SourceGrid;
using SourceGrid.Cells.Controllers;
using System.Windows.Forms;

namespace SuperCell
{
    public abstract class CellSubboxRoot : CellVRoot
    {
        public CellSubboxRoot(int dilution)
            : base(dilution)
        {
            AddController(ControlsSubbox.Default);
        }
    }
}
