/*
 * Adds no handlers, so cells using it get only the base CustomEvents behaviour through the shared
 * Default.
 */
using SourceGrid.Cells.Controllers;
using SourceGrid;
using System.Windows.Forms;

namespace SuperCell
{
    public class ControlsPeakWithoutSignal : CustomEvents
    {
        public ControlsPeakWithoutSignal()
        {
        }

        public static readonly ControlsPeakWithoutSignal Default = new ControlsPeakWithoutSignal();
    }
}
