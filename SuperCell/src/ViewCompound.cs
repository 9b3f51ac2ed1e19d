/*
 * Renders a compound cell in the grid. PrepareView binds the shared Default view to the cell about
 * to be drawn and sets its border. OnDraw then paints the background and hands the padded content
 * rectangle to OnDrawContent. That method writes the name, a state marker, the result, the comment
 * and the reported result, and shades the cell when it is summed.
 */
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace SuperCell;

public class ViewCompound : QView
{
    public static readonly ViewCompound Default = new ();
    CellCompound           _cell;

    protected override void
    PrepareView( SourceGrid.CellContext context )
    {
        base.PrepareView( context );
        // _cell is overwritten for each cell prepared, so drawing relies on PrepareView having run
        // for the same cell just before.
        _cell = (CellCompound) context.Cell;
        Border = new RectangleBorder( LineSilver, LineBlack );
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
            if ( _cell.SuperCompoundRow == null ) return;

            float x = area.X;
            float y = area.Y;
            string S;
            SizeF  SZ;
            System.Drawing.Font font = Fontlarge;
            SZ = graphics.Graphics.MeasureString( _cell.CompoundName, font );
            // A name wider than the cell is drawn in a temporary font scaled down proportionally:
            // size 10 and a width of 200 in a 100-wide area give size 5.
            if (SZ.Width > area.Width)
            {       font = new System.Drawing.Font
                    (
                        font.FontFamily
                    ,   font.Size / SZ.Width * area.Width
                    ,   font.Style);
                graphics.Graphics.DrawString( _cell.CompoundName, font, Brushblack, x, y );
                font.Dispose();
            }
            else graphics.Graphics.DrawString( _cell.CompoundName, font, Brushblack, x, y );
            y += 15;
            S = _cell.State < 0 ? "●" : "";
            graphics.Graphics.DrawString( S, Fontboldlarger, Brushred, x, y + 10 );
            S  = string.Format( "{0:0.0}", _cell.Result );
            SZ = graphics.Graphics.MeasureString( S, Fontlarge );
            graphics.Graphics.DrawString( S, Fontlarge, Brushblue, area.Right - SZ.Width - 5, y );
            y += 15;
            x = area.X;
            graphics.Graphics.DrawString( _cell.Comment, this.font, Brushblack, x, y );
            // The '<' prefix appears when ReportedResultSmaller is set, for example '<0.5'.
            S  = string.Format( "{0}{1:0.0}", _cell.ReportedResultSmaller ? "<" : "", _cell.ReportedResult );
            SZ = graphics.Graphics.MeasureString( S, Fontlarge );
            graphics.Graphics.DrawString( S, Fontlarge, Brushblack, area.Right - SZ.Width - 5, y );
            // Inflating by 2 lets the shade reach 2 pixels beyond the content rectangle on each
            // side.
            y += 15; area.Inflate(2,2);
            if ( _cell.DoSum ) graphics.Graphics.FillRectangle( Brushblueshade, area );
        }
    }
}
