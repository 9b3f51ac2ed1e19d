/*
 * Renders a result cell. PrepareView binds the shared view and sets a black second border line.
 * OnDrawContent then stacks the result code and value, the specification limit and unit, an
 * optional overrule note and the comment, and shades the cell red when the result is not valid.
 */
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using System.Drawing;

namespace SuperCell;

public class ViewResult : QView
{
    public static readonly ViewResult Default = new ();
    CellResult _cell;

    protected override void
    PrepareView( SourceGrid.CellContext context )
    {
        base.PrepareView( context );
        _cell = (CellResult) context.Cell;
        Border = new RectangleBorder( LineSilver, LineBlack  );
    }

    protected override void
    OnDraw( GraphicsCache graphics, RectangleF area )
    {
        // Get the real area where the element is drawn, area is the entire cell space area
        OnDrawBackground( graphics, area );
        using MeasureHelper measure = new (graphics);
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
            // Without a SuperCompoundRow only the background is drawn.
            if ( _cell.SuperCompoundRow == null ) return;
            float x = area.X;
            float y = area.Y;
            graphics.Graphics.DrawString( _cell.ResultCode, Fontbold, Brushblack, x, y );
            string S = _cell.ResultSmallerPrefix + _cell.FormattedUnitScaledResult;
            SizeF  SZ = graphics.Graphics.MeasureString( S, Fontbold );
            graphics.Graphics.DrawString( S, Fontbold, Brushblack, area.Right - SZ.Width - 2, y );
            y += 15;
            // A limit of 0 or less hides the limit line. An exceeded limit is drawn in red with a
            // '>' prefix, otherwise in gray.
            if ( _cell.SpecificationLimit > 0 )
            {
                S = _cell.FormattedUnitScaledSpecificationLimit;
                if ( _cell.Result > _cell.SpecificationLimit )
                     graphics.Graphics.DrawString( ">" + S, font, Brushred, x, y );
                else graphics.Graphics.DrawString(       S, font, Brushgray, x, y );
            }
            S  = _cell.Unit;
            SZ = graphics.Graphics.MeasureString( S, font );
            graphics.Graphics.DrawString( S, font, Brushblack, area.Right - SZ.Width - 1, y );
            y += 15;
            // Any OverruleConcentration of 0 or more counts as overruled and pushes the comment
            // down one line.
            if ( _cell.OverruleConcentration >= 0 )
            {
                S = "Overruled";
                SZ = graphics.Graphics.MeasureString( S, font );
                graphics.Graphics.DrawString( S, font, Brushblack, area.Right - SZ.Width - 1, y );
                y += 15;
            }
            S = _cell.Comment;
            // The comment is wrapped in the rectangle left below y: an area at Y 10 with height 60
            // and y at 40 leaves a height of 30.
            RectangleF comRect = area;
            comRect.Y = y;
            comRect.Height = area.Height - ( y - area.Y );
            graphics.Graphics.DrawString( S, font, Brushgray, comRect );
            // The red shade covers 2 pixels beyond the content rectangle on each side.
            area.Inflate( 2, 2 );
            if ( !_cell.ResultValid ) graphics.Graphics.FillRectangle( Brushredshade, area );
        }
    }
}
