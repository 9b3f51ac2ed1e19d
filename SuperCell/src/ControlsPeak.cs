/*
 * Does for peak cells what the compound controller does for compound cells: focus or a right press
 * points the main form's menus at the peak menu. Default is one shared instance.
 */
using System;
using SourceGrid.Cells.Controllers;
using SourceGrid;
using System.Windows.Forms;

namespace SuperCell
{
    public class ControlsPeak : CustomEvents
    {
        public ControlsPeak()
        {
            // when control gets focus, activate the peak menu
            FocusEntered += delegate(object sender, EventArgs e)
            {
                MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                form.SuperGrid.ContextMenuStrip = form.MenuStripPeak;
                form.reviewToolStripMenuItem.DropDown = form.MenuStripPeak;
            };

            // Only the grid's context menu changes here; the review dropdown stays as the last
            // focus left it.
            MouseDown += delegate (object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                {
                    MainForm form = (MainForm)((CellContext)sender).Cell.Grid.FindForm();
                    form.SuperGrid.ContextMenuStrip = form.MenuStripPeak;
                }
            };

        }
        public static readonly ControlsPeak Default = new ControlsPeak();
    }

}
