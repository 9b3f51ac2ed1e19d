/*
 * A grid cell with its own controller and view that always shows the text "no qualifier".
 */
using System.Windows.Forms;

namespace SuperCell
{
	public class CellPeakWithoutSignal : CellRoot
	{
		public CellDataCompound DataCompoundCell;
		
		public CellPeakWithoutSignal() : base()
		{
			AddController(ControlsPeakWithoutSignal.Default);
			View = ViewPeakWithoutSignal.Default;
			Value	= "no qualifier";
		}
	}
}
