// Stand-in for SourceGrid's plain cell view: background, border and the cell's value as text, with
// the hooks a derived view overrides.
using System;
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace SourceGrid.Cells.Views;

public class Cell {
	const float Padding = 2;
	public static readonly Cell Default = new();
	string _text;

	public Font Font { get; set; } = SystemFonts.DefaultFont;
	public Color ForeColor { get; set; } = Color.Black;
	public Color BackColor { get; set; } = Color.White;
	public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
	public RectangleBorder Border { get; set; } = new(new BorderLine(Color.LightGray), new BorderLine(Color.LightGray));
	public ElementsDrawMode ElementsDrawMode { get; set; }

	// Called by the grid for each visible cell, over the cell's whole span.
	public void DrawCell(CellContext context, GraphicsCache graphics, RectangleF area) {
		PrepareView(context);
		OnDraw(graphics, area);
	}

	protected virtual void PrepareView(CellContext context) {
		_text = context.Cell.ToString();
	}

	protected virtual void OnDraw(GraphicsCache graphics, RectangleF area) {
		OnDrawBackground(graphics, area);
		using var measure = new MeasureHelper(graphics);
		OnDrawContent(graphics, GetContentRectangle(measure, area));
	}

	protected virtual void OnDrawBackground(GraphicsCache graphics, RectangleF area) {
		using (var brush = new SolidBrush(BackColor)) {
			graphics.Graphics.FillRectangle(brush, area);
		}
		Border.Draw(graphics.Graphics, area);
	}

	protected virtual RectangleF GetContentRectangle(MeasureHelper measure, RectangleF area) {
		return RectangleF.FromLTRB(area.Left + Padding, area.Top + Padding,
			area.Right - Padding - Border.Right.Width, area.Bottom - Padding - Border.Bottom.Width);
	}

	protected virtual void OnDrawContent(GraphicsCache graphics, RectangleF area) {
		if (ElementsDrawMode == ElementsDrawMode.Disabled || string.IsNullOrEmpty(_text)) {
			return;
		}
		// ContentAlignment keeps one bit per place: left/center/right columns and top/middle/bottom rows.
		int a = (int)TextAlignment;
		using var format = new StringFormat { Alignment = Align(a, 0x111, 0x222), LineAlignment = Align(a, 0x7, 0x70) };
		using var brush = new SolidBrush(ForeColor);
		graphics.Graphics.DrawString(_text, Font, brush, area, format);
	}

	static StringAlignment Align(int a, int near, int center) {
		return (a & near) != 0 ? StringAlignment.Near : (a & center) != 0 ? StringAlignment.Center : StringAlignment.Far;
	}
}
