/*
 * For result cells, focus points the main form's menus at the result menu and gives the cell a
 * fresh string text editor whose accepted value becomes the cell's Comment; a right press sets
 * only the grid's context menu.
 */
using System;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using System.Windows.Forms;

namespace SuperCell
{
    public class ControlsResult : CustomEvents
    {
        public ControlsResult()
        {
            // when control gets focus turn on the resuts menu
            FocusEntered += delegate(object sender, EventArgs e)
            {
                CellContext cc = (CellContext)sender;
                CellResult cell = (CellResult)cc.Cell;
                MainForm form = (MainForm)cell.Grid.FindForm();
                form.SuperGrid.ContextMenuStrip = form.MenuStripResult;
                form.reviewToolStripMenuItem.DropDown = form.MenuStripResult;
                // A new editor is made on every focus, so the Validating handler below is attached
                // to that fresh editor rather than piling up on one.
                cell.Editor = new SourceGrid.Cells.Editors.TextBox(typeof(string));
                cell.Editor.Validating += delegate (object sender2, SourceGrid.ValidatingCellEventArgs e2)
                {
                    // The edit stays cancelled until the comment has been stored.
                    e2.Cancel = true;
                    cell.Comment = (string)e2.NewValue;
                    e2.Cancel = false;
                };
            };

            MouseDown += delegate (object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                {
                    MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                    form.SuperGrid.ContextMenuStrip = form.MenuStripResult;
                }
            };

        }

        public static readonly ControlsResult Default = new ControlsResult();

    }
}
