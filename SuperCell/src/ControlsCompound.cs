/*
 * Points the main form's menus at the compound menu when a cell using this controller is focused
 * or right-pressed, reaching the form through the cell's grid. Default is one shared instance.
 */
using System;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using System.Windows.Forms;

namespace SuperCell
{
    public class ControlsCompound : CustomEvents
    {
        public ControlsCompound()
        {
            // when control gets focus, activate the compound menu
            FocusEntered += delegate(object sender, EventArgs e)
            {
                MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                form.SuperGrid.ContextMenuStrip = form.MenuStripCompound;
                form.reviewToolStripMenuItem.DropDown = form.MenuStripCompound;
            };

            // A right press changes only the grid's context menu; the review dropdown keeps what
            // the last focus set.
            MouseDown += delegate (object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                {
                    MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                    form.SuperGrid.ContextMenuStrip = form.MenuStripCompound;
                }
            };

        }
        public static readonly ControlsCompound Default = new ControlsCompound();
    }
}
