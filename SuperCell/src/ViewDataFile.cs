/*
 * Renders a batch row as a two-line cell. On each draw, OnDrawContent copies the row's columns
 * into the view's public fields, substituting defaults for database nulls. It then prints the
 * dilutions, amounts, acquisition time and file name across the first line and the sample name
 * below. PrepareView must run first to bind the cell whose BatchRow is read.
 */
using System;
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace SuperCell;

public class ViewDataFile(): SourceGrid.Cells.Views.Cell()
{
    public static readonly ViewDataFile Default = new ();

    /// <summary>
    /// The brush and font are static, so every ViewDataFile instance draws with the same objects.
    /// </summary>
    private static System
        .Drawing.Brush _brush = new System.Drawing.SolidBrush( System.Drawing.Color.Black );
    private static System
        .Drawing.Font  _font = new ( "Arial", 8 );

    /// <summary>
    /// These fields are refreshed from the row on every OnDrawContent, so after a draw they hold
    /// the values of the last cell drawn, not of any one cell.
    /// </summary>
    public double           IstdDilution = 1; // convenience volatiles for drawing of dilutions
    public double           Dilution = 1;
    public double           SampleAmount = 1; // convenience volatiles for drawing of exact weight or volume
    public double           TotalSampleAmount = 1; // convenience volatiles for drawing of exact weight or volume
    public DateTime         AcqDateTime;
    public string           SampleName = "";
    public string           DataFileName;

    CellDataFile _cell;  // instance volatile reference to the view (has no row/coloumn index)

    protected override void
    PrepareView
    (   SourceGrid.CellContext context
    )
    {
        base.PrepareView( context );
        _cell = (CellDataFile) context.Cell;  // bind the cell to its view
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
        (   MeasureHelper measure = new ( graphics )
        )
        {
            // Without a BatchRow nothing is drawn, and the fields keep the values from the
            // previous draw.
            if ( _cell.BatchRow == null ) return;

            // Null columns fall back as follows: DateTime(0), which prints as 0001-01-01 00:00; 1
            // for both dilutions; and 0 for both amounts, overriding the field initializers of 1.
            AcqDateTime = _cell.BatchRow.IsNull("AcqDateTime")
                        ? new DateTime(0): (DateTime) _cell.BatchRow["AcqDateTime"];
            SampleName = _cell.BatchRow.IsNull("SampleName")
                        ? "" : (string) _cell.BatchRow["SampleName"];
            DataFileName = _cell.BatchRow.IsNull("DataFileName")
                        ? "" : (string) _cell.BatchRow["DataFileName"];
            Dilution = _cell.BatchRow.IsNull("Dilution") ? 1
                        : (Double) _cell.BatchRow["Dilution"];
            IstdDilution = _cell.BatchRow.IsNull("ISTDDilution") ? 1
                        : (Double) _cell.BatchRow["ISTDDilution"];
            SampleAmount = _cell.BatchRow.IsNull("SampleAmount") ? 0
                        : (Double) _cell.BatchRow["SampleAmount"];
            TotalSampleAmount = _cell.BatchRow.IsNull("TotalSampleAmount") ? 0
                        : (Double) _cell.BatchRow["TotalSampleAmount"];

            float x =       area.X;
            float y =       area.Y;
            string s =      string.Format( "I {0}"
                        ,   _cell.SetSigFigs(IstdDilution,4));

            graphics.Graphics.DrawString( s, _font, _brush, x, y );
            x = x + 55;
            s = string.Format( "D {0}", _cell.SetSigFigs(Dilution,4));
            graphics.Graphics.DrawString( s, _font, _brush, x, y );
            x = x + 55;
            s = string.Format( "A {0}", _cell.SetSigFigs(SampleAmount,4));
            graphics.Graphics.DrawString( s, _font, _brush, x, y );
            x = x + 55;
            s = string.Format( "T {0}", _cell.SetSigFigs(TotalSampleAmount,4));
            graphics.Graphics.DrawString( s, _font, _brush, x, y );
            x = x + 55;
            s = string.Format( "Acq {0:yyyy-MM-dd HH:mm}", AcqDateTime );
            graphics.Graphics.DrawString( s, _font, _brush, x, y );
            x = x + 120;
            s = "File " + DataFileName;
            graphics.Graphics.DrawString( s, _font, _brush, x, y );
            x = area.X;
            y = y + 15;
            s = SampleName??"";
            graphics.Graphics.DrawString( s, _font, _brush, x, y );
        }
    }
}
