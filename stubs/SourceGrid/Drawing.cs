// Stand-in for SourceGrid's DevAge drawing helpers: the graphics wrapper handed to the views, the
// measuring helper and the lines a view's border is drawn with.
using System;
using System.Drawing;

namespace DevAge.Drawing {
	public class GraphicsCache(Graphics graphics) {
		public Graphics Graphics { get; } = graphics;
	}

	public sealed class MeasureHelper(GraphicsCache graphics) : IDisposable {
		public Graphics Graphics { get; } = graphics.Graphics;
		public void Dispose() { }
	}

	public struct BorderLine(Color color, float width = 1) {
		public Color Color = color;
		public float Width = width;

		internal void Draw(Graphics g, float x1, float y1, float x2, float y2) {
			if (Width <= 0 || Color.A == 0) {
				return;
			}
			using var pen = new Pen(Color, Width);
			g.DrawLine(pen, x1, y1, x2, y2);
		}
	}

	// Each cell draws its right and bottom edge, so neighbouring cells share one line.
	public struct RectangleBorder(BorderLine vertical, BorderLine horizontal) {
		public BorderLine Right = vertical, Bottom = horizontal;

		internal void Draw(Graphics g, RectangleF r) {
			float x = r.Right - (Right.Width + 1) / 2, y = r.Bottom - (Bottom.Width + 1) / 2;
			Right.Draw(g, x, r.Top, x, r.Bottom);
			Bottom.Draw(g, r.Left, y, r.Right, y);
		}
	}
}

namespace DevAge.Drawing.VisualElements {
	public enum ElementsDrawMode { Covering, Disabled }
}
