using SourceGrid;
using SourceGrid.Cells.Controllers;
using System.Windows.Forms;

namespace SuperCell
{
    /// <summary>
    /// Cell controller that switches the grid to the ISTD menu. Focus also reroutes the Review
    /// menu, while a right-click changes only the context menu.
    /// </summary>
    public class ControlsIstd : CustomEvents
    {
        public static readonly ControlsIstd Default = new ControlsIstd();

        public ControlsIstd()
        {
            FocusEntered += (sender, e) =>
            {
                // The casts require the sender to be a CellContext on a cell in a grid hosted by
                // MainForm. Anything else throws InvalidCastException.
                MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                form.SuperGrid.ContextMenuStrip = form.MenuStripIstd;
                form.reviewToolStripMenuItem.DropDown = form.MenuStripIstd;
            };

            MouseDown += (sender, e) =>
            {
                if (e.Button == MouseButtons.Right)
                {
                    MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                    form.SuperGrid.ContextMenuStrip = form.MenuStripIstd;
                }
            };
        }
    }
}
