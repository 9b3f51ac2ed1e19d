/*
 * Renders a peak cell that has no signal as gray text. PrepareView binds the shared view and sets
 * the border, and OnDrawContent writes the cell's Value wrapped in the content area.
 */
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace SuperCell;

public class ViewPeakWithoutSignal : QView
{
    public static readonly ViewPeakWithoutSignal Default = new ();
    CellPeakWithoutSignal  _cell;

    protected override void
    PrepareView( SourceGrid.CellContext context )
    {
        base.PrepareView( context );
        _cell = (CellPeakWithoutSignal) context.Cell;
        // As in ViewPeak, the last row of the compound's span gets LineBlack as its second border
        // line: a CompoundCell at row 2 with RowSpan 2 closes at row 3.
        if ( _cell.DataCompoundCell.CompoundCell.Row.Index + _cell.DataCompoundCell.CompoundCell.RowSpan - 1 == _cell.Row.Index )
             Border = new RectangleBorder( LineSilver, LineBlack  );
        else Border = new RectangleBorder( LineSilver, LineSilver );
    }

    protected override void
    OnDraw( GraphicsCache graphics, RectangleF area )
    {
        // Get the real area where the element is drawn, area is the entire cell space area
        OnDrawBackground( graphics, area );
        using MeasureHelper measure = new(graphics);
        RectangleF contentArea = GetContentRectangle( measure, area );
        OnDrawContent( graphics, contentArea );
    }

    protected override void
    OnDrawContent
    (   GraphicsCache    graphics
    ,   RectangleF area
    )
    {
        if ( ElementsDrawMode == ElementsDrawMode.Disabled ) return;

        using
        ( DevAge.Drawing.MeasureHelper measure = new ( graphics ) )
        {
            // Value is cast to string, so a Value of any other type throws InvalidCastException.
            graphics.Graphics.DrawString
            (   (string) _cell.Value
            ,   this.font
            ,   Brushgray
            ,   area
            );
        }
    }
}
