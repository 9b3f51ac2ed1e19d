using System.Drawing;
using DevAge.Drawing;

namespace SuperCell;

/// <summary>
/// Base of the project's cell views: the shared fonts, brushes and border lines they draw with,
/// and the two plain views for header and number cells.
/// </summary>
public class QView : SourceGrid.Cells.Views.Cell
{
    public static readonly Font Fontbold = new("Arial", 8, FontStyle.Bold);
    public static readonly Font Fontlarge = new("Arial", 10);
    public static readonly Font Fontboldlarge = new("Arial", 10, FontStyle.Bold);
    public static readonly Font Fontboldlarger = new("Arial", 12, FontStyle.Bold);

    public static readonly Brush Brushblack = new SolidBrush(Color.Black);
    public static readonly Brush Brushgray = new SolidBrush(Color.Gray);
    public static readonly Brush Brushred = new SolidBrush(Color.Red);
    public static readonly Brush Brushblue = new SolidBrush(Color.Blue);
    public static readonly Brush Brushgreen = new SolidBrush(Color.Green);
    public static readonly Brush Brushorange = new SolidBrush(Color.Orange);
    // The shades are filled over a cell's text, so they are mostly transparent.
    public static readonly Brush Brushredshade = new SolidBrush(Color.FromArgb(48, Color.Red));
    public static readonly Brush Brushblueshade = new SolidBrush(Color.FromArgb(48, Color.Blue));
    public static readonly Brush Brushgreenshade = new SolidBrush(Color.FromArgb(48, Color.Green));
    public static readonly Brush Brushvioletshade = new SolidBrush(Color.FromArgb(48, Color.DarkViolet));
    public static readonly Brush Brusholiveshade = new SolidBrush(Color.FromArgb(48, Color.Olive));

    public static readonly BorderLine LineSilver = new(Color.Silver);
    public static readonly BorderLine LineBlack = new(Color.Black);

    /// <summary>
    /// Header text: bold on gray, left aligned.
    /// </summary>
    public static readonly QView HeaderLeft = new()
    {
        Font = Fontbold,
        BackColor = Color.Gainsboro,
        TextAlignment = ContentAlignment.MiddleLeft,
        Border = new RectangleBorder(LineSilver, LineSilver),
    };

    /// <summary>
    /// Plain text on white, right aligned.
    /// </summary>
    public static readonly QView NormalRight = new()
    {
        TextAlignment = ContentAlignment.MiddleRight,
        Border = new RectangleBorder(LineSilver, LineSilver),
    };

    protected readonly Font font = new("Arial", 8);

    public QView()
    {
        Font = font;
    }
}
