/*
 * Renders a CellDataCompound as two lines of text. PrepareView binds the shared view to the cell,
 * and OnDraw paints the background and passes the content rectangle to OnDrawContent.
 */
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using System.Drawing;

namespace SuperCell;

public class ViewDataIstd : QView
{
    public static readonly ViewDataIstd Default = new ();

    CellDataCompound _cell;

    protected override void
    PrepareView( SourceGrid.CellContext context )
    {
        base.PrepareView( context );
        _cell = (CellDataCompound) context.Cell;
    }


    // Rasterizing
    // ───────────────────────────────────────────────────────────────

    protected override void
    OnDraw
    (   // Get the real area where the element is drawn, area is the entire cell space area
        GraphicsCache  graphics
    ,   RectangleF area
    )
    {
        OnDrawBackground( graphics, area );
        using MeasureHelper measure = new (graphics);
        RectangleF contentArea = GetContentRectangle( measure, area );
        OnDrawContent( graphics, contentArea );
    }

    protected override void
    OnDrawContent
    (   DevAge.Drawing.GraphicsCache graphics
    ,   System.Drawing.RectangleF    area
    )
    {
        if ( ElementsDrawMode == ElementsDrawMode.Disabled ) return;

        using
        ( DevAge.Drawing.MeasureHelper measure = new ( graphics ) )
        {
            // Both IstdCompoundRow and TargetCompoundRow must be present; if either is null, the
            // cell shows only its background.
            if ( _cell.IstdCompoundRow == null ) return;
            if ( _cell.TargetCompoundRow == null ) return;

            float x = area.X;
            float y = area.Y;
            // IstdShortName goes on the first line in gray, and UserAnnotation 15 pixels below in
            // orange, both left-aligned in the default font.
            graphics.Graphics.DrawString( _cell.IstdShortName, this.font, Brushgray, x, y );
            y += 15;
            graphics.Graphics.DrawString( _cell.UserAnnotation, this.font, Brushorange, x, y );
            y += 15;
        }
    }
}
