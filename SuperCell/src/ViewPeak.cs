/*
 * Renders one signal of a data compound as a dense peak cell. PrepareView binds the shared view to
 * a CellPeak and picks its border; OnDraw paints the background and passes the content rectangle
 * to OnDrawContent. That method reads per-signal arrays of DataCompoundCell, indexed by the cell's
 * Signal, and lays out retention shift, width, value source, manual flag, value, range and state
 * markers, Q value, transition, an alternative value and ion ratios. It then shades the cell by
 * its decision state. Any exception during drawing is swallowed, leaving the cell partly drawn.
 */
using System;
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace SuperCell;

public class ViewPeak : QView
{
    public static readonly ViewPeak Default = new ();
    CellPeak               _cell;

    protected override void
    PrepareView( SourceGrid.CellContext context )
    {
        base.PrepareView( context );
        _cell = (CellPeak) context.Cell;
        // Only the last grid row spanned by the compound cell gets LineBlack as its second border
        // line, closing the compound's block: a compound at row 4 spanning 3 rows closes at row 6.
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

    protected override void OnDrawContent(GraphicsCache graphics, RectangleF area)
    {
        if ( _cell.BatchRow == null ) return;

        // Because the catch is empty, an exception from any lookup below ends drawing silently
        // instead of reaching the grid.
        try
        {
            if (_cell.DataCompoundCell != null && _cell.QCompoundRow != null
                && ElementsDrawMode != ElementsDrawMode.Disabled)
            {
                using DevAge.Drawing.MeasureHelper measure = new(graphics);

                // Without a peak, only this signal's entry in Values is written, in gray and
                // wrapped in the area; the shading at the end still applies.
                if (!_cell.DataCompoundCell.HasPeak[_cell.Signal])
                {
                    graphics.Graphics.DrawString(_cell.DataCompoundCell.Values[_cell.Signal].ToString(),
                        font, Brushgray, area
                    );
                }
                else
                {
                    float x = area.X;
                    float y = area.Y;
                    string S = string.Format("Δ {0:0.00}", _cell.DataCompoundCell.DeltaRetentionTime[_cell.Signal]);
                    graphics.Graphics.DrawString(S, font, Brushblack, x, y);
                    x += 35;

                    S = string.Format("W {0:0.000}", _cell.DataCompoundCell.Width[_cell.Signal]);
                    // A width above 0.1 is shown in red: 0.125 is red and 0.100 is black.
                    graphics.Graphics.DrawString(S, font, _cell.DataCompoundCell.Width[_cell.Signal] > 0.1 ? Brushred : Brushblack, x, y);
                    x += 42;

                    S = _cell.DataCompoundCell.ValueIsByCurve[_cell.Signal] ? "C" : "R";
                    graphics.Graphics.DrawString(S, Fontboldlarge, Brushblack, x, y);

                    x = area.Right - 70;
                    S = "M";
                    if (_cell.DataCompoundCell.ManualIntegration[_cell.Signal])
                        graphics.Graphics.DrawString(S, Fontboldlarge, Brushgreen, x, y);

                    // A string value is drawn in red in the larger bold font; otherwise the number
                    // is drawn with one decimal in blue. Both are right-aligned against
                    // area.Right.
                    if (_cell.DataCompoundCell.Values[_cell.Signal] is string)
                    {
                        S = (string)_cell.DataCompoundCell.Values[_cell.Signal];
                        SizeF sz1 = graphics.Graphics.MeasureString(S, Fontboldlarger);
                        graphics.Graphics.DrawString(S, Fontboldlarger, Brushred, area.Right - sz1.Width - 2, y);
                    }
                    else
                    {
                        S = String.Format("{0:0.0}", _cell.DataCompoundCell.Values[_cell.Signal]);
                        SizeF SZ = graphics.Graphics.MeasureString(S, Fontboldlarge);
                        graphics.Graphics.DrawString(S, Fontboldlarge, Brushblue, area.Right - SZ.Width - 5, y);
                    }

                    y += 15;
                    x = area.Right - 80;
                    // Above-range takes precedence over below-range if both are set.
                    S = _cell.AboveCalibrationRange ? "▲" : _cell.BelowCalibrationRange ? "▼" : "";
                    graphics.Graphics.DrawString(S, font, Brushred, x - 10, y + 15);

                    S = _cell.State != 0 ? "●" : "";
                    // The sign of State picks the dot color: positive is green and negative is
                    // red, while zero draws an empty string.
                    graphics.Graphics.DrawString(S, Fontboldlarger, _cell.State > 0 ? Brushgreen : _cell.State < 0 ? Brushred : Brushgray, x, y + 9);

                    x = area.Right - 35;
                    S = "Q";
                    graphics.Graphics.DrawString(S, Fontbold, Brushgray, x, y);

                    x = area.Right - 50;
                    S = String.Format("{0:0}", _cell.DataCompoundCell.QValue[_cell.Signal]);
                    SizeF SZ2 = graphics.Graphics.MeasureString(S, Fontbold);
                    // The Q value is right-aligned on the second line, green when QValuePassed and
                    // red otherwise, with a gray 'Q' label placed 35 pixels from the right edge.
                    graphics.Graphics.DrawString(S, Fontbold, _cell.DataCompoundCell.QValuePassed[_cell.Signal] ? Brushgreen : Brushred, area.Right - SZ2.Width - 2, y);
                    y += 15;

                    S = string.Format("{0:0.0}", _cell.DataCompoundCell.Transition[_cell.Signal]);
                    // A transition text lacking '>' gets an 'M ' prefix.
                    if (!S.Contains(">")) S = "M " + S;
                    SZ2 = graphics.Graphics.MeasureString(S, font);
                    graphics.Graphics.DrawString(S, font, Brushblack, area.Right - SZ2.Width - 2, y);
                    y += 15;

                    // Signals after the first also show the value by the other method: ratio 'R'
                    // when the main value is by curve, otherwise curve 'C'. By now y has advanced
                    // 45 pixels, so y - 30 puts this text on the second line, ending 34 pixels
                    // from the right edge.
                    if (_cell.Signal > 0)
                    {
                        if (_cell.DataCompoundCell.ValueIsByCurve[_cell.Signal])
                        {
                            if (_cell.DataCompoundCell.ValuesByRatio[_cell.Signal] is string)
                            {
                                S = string.Format("R {0}", _cell.DataCompoundCell.ValuesByRatio[_cell.Signal]);
                                SZ2 = graphics.Graphics.MeasureString(S, font);
                                graphics.Graphics.DrawString(S, font, Brushred, area.Right - 32 - SZ2.Width - 2, y - 30);
                            }
                            else
                            {
                                S = string.Format("R {0:0.0}", _cell.DataCompoundCell.ValuesByRatio[_cell.Signal]);
                                SZ2 = graphics.Graphics.MeasureString(S, font);
                                graphics.Graphics.DrawString(S, font, Brushblue, area.Right - 32 - SZ2.Width - 2, y - 30);
                            }
                        }
                        else if (_cell.DataCompoundCell.ValuesByCurve[_cell.Signal] is string)
                        {
                            S = string.Format("C {0}", _cell.DataCompoundCell.ValuesByCurve[_cell.Signal]);
                            SZ2 = graphics.Graphics.MeasureString(S, font);
                            graphics.Graphics.DrawString(S, font, Brushred, area.Right - 32 - SZ2.Width - 2, y - 30);
                        }
                        else
                        {
                            S = string.Format("C {0:0.0}", _cell.DataCompoundCell.ValuesByCurve[_cell.Signal]);
                            SZ2 = graphics.Graphics.MeasureString(S, font);
                            graphics.Graphics.DrawString(S, font, Brushblue, area.Right - 32 - SZ2.Width - 2, y - 30);
                        }
                    }
                    // Ratio lines are stacked up from the bottom, one per other signal: with
                    // NSignal 3, y is Bottom - 30 and the lines land at Bottom - 30 and Bottom -
                    // 15.
                    y = area.Bottom - 15 * (_cell.DataCompoundCell.NSignal - 1);
                    int n = 0;
                    for (int i = 0; i < _cell.DataCompoundCell.NSignal; i++)
                    {
                        if (i == _cell.Signal) continue;
                        x = area.X;
                        double exp = _cell.DataCompoundCell.RatioExpected[_cell.Signal, i];
                        double act = _cell.DataCompoundCell.RatioActual[_cell.Signal, i];
                        // A NaN or infinite ratio leaves its slot blank, but n still advances so
                        // each line stays with its signal.
                        if (!double.IsNaN(exp) && !double.IsInfinity(exp))
                        {
                            S = string.Format("E {0:0}", exp);
                            graphics.Graphics.DrawString(S, font, Brushblack, x, y + n * 15);
                        }
                        x += 35;
                        if (!double.IsNaN(act) && !double.IsInfinity(act))
                        {
                            // The deviation is green when RatioPassed holds for the pair, red
                            // otherwise.
                            System.Drawing.Brush F = _cell.DataCompoundCell.RatioPassed[_cell.Signal, i] ? Brushgreen : Brushred;
                            S = string.Format("{0:0}%", _cell.DataCompoundCell.RatioDeviation[_cell.Signal, i]);
                            graphics.Graphics.DrawString(S, font, F, x, y + n * 15);
                        }
                        n++;
                    }
                }
                area.Inflate(2, 2);
                // Out-of-calibration coloring applies only when the FlagOutOfCalibration setting
                // is on.
                bool oocolor = !_cell.WithinCalibrationRange && Settings1.Default.FlagOutOfCalibration;
                // Shading priority is auto-decided blue (violet if out of range), then passed
                // green (olive if out of range), then red for out of range or infinite
                // concentration; otherwise there is no shade.
                if (_cell.AutoDecided)
                    graphics.Graphics.FillRectangle(oocolor ? Brushvioletshade : Brushblueshade, area);
                else if (_cell.Passed)
                    graphics.Graphics.FillRectangle(oocolor ? Brusholiveshade : Brushgreenshade, area);
                else if (oocolor || double.IsInfinity(_cell.DataCompoundCell.Concentration[_cell.Signal]))
                    graphics.Graphics.FillRectangle(Brushredshade, area);
            }
        }
        catch (Exception)
        {
        }
    }
}
