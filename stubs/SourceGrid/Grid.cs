// Stand-in for SourceGrid: a grid control of cells with spans, fixed rows and columns that stay in
// place while the rest scrolls, a selection with a focused cell, keyboard moves and in-place editing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells;

namespace SourceGrid;

/// <summary>
/// Places cells on a map of positions, with every spanned position pointing to its cell. Row tops
/// and column lefts are kept as running sums that UpdateLayout rebuilds after size, fixed-count or
/// resize changes, then uses to size the scroll bars. Fixed rows and columns are drawn and
/// hit-tested unscrolled, while the rest shift by scroll values counted in pixels past the fixed
/// part. SelectionBase keeps the selected positions and the active one, and calls OnFocusEntered on
/// the cell's controllers when that changes. Mouse, arrows, wheel, double-click and F2 drive focus,
/// scrolling and editing.
/// </summary>
public enum CellOptimizeMode { Default, ForRows, ForColumns }
public enum GridSelectionMode { Cell, Row }

public struct Position(int row, int column) : IEquatable<Position> {
	public static readonly Position Empty = new(-1, -1);
	public int Row { get; } = row;
	public int Column { get; } = column;
	public bool Equals(Position other) => Row == other.Row && Column == other.Column;
	public override bool Equals(object obj) => obj is Position p && Equals(p);
	public override int GetHashCode() => Row * 65599 + Column;
}

public struct Range(int startRow, int startColumn, int endRow, int endColumn) {
	public Position Start { get; } = new(Math.Min(startRow, endRow), Math.Min(startColumn, endColumn));
	public Position End { get; } = new(Math.Max(startRow, endRow), Math.Max(startColumn, endColumn));

	internal IEnumerable<Position> Positions() {
		for (int r = Start.Row; r <= End.Row; r++) {
			for (int c = Start.Column; c <= End.Column; c++) {
				yield return new Position(r, c);
			}
		}
	}
}

public class CellContext(Grid grid, Position position, Cell cell) {
	public Grid Grid { get; } = grid;
	public Position Position { get; } = position;
	public Cell Cell { get; } = cell;
}

public class ValidatingCellEventArgs(object newValue) : CancelEventArgs {
	public object NewValue { get; set; } = newValue;
}

public class ScrollPositionChangedEventArgs : EventArgs { }
public delegate void ScrollPositionChangedEventHandler(object sender, ScrollPositionChangedEventArgs e);

public class RowInfo(Grid grid, int index) {
	int _height = grid.DefaultHeight;
	public int Index { get; } = index;
	public int Height { get => _height; set { _height = value; grid.UpdateLayout(); } }
}

public class ColumnInfo(Grid grid, int index) {
	int _width = grid.DefaultWidth;
	public int Index { get; } = index;
	public int Width { get => _width; set { _width = value; grid.UpdateLayout(); } }
}

public class RangeRegion(IEnumerable<Position> positions) {
	public List<Position> GetCellsPositions() => positions.ToList();
}

public class SelectionBase(Grid grid) {
	readonly HashSet<Position> _selected = new();
	public Position ActivePosition { get; private set; } = Position.Empty;

	// Focuses the cell at (or spanning) the position and selects it, or its rows in row mode.
	public bool Focus(Position position, bool resetSelection) {
		if (resetSelection) {
			_selected.Clear();
		}
		var old = ActivePosition;
		var cell = grid.GetCell(position);
		ActivePosition = cell == null ? Position.Empty : new Position(cell._row, cell._column);
		if (cell != null) {
			bool rows = grid.SelectionMode == GridSelectionMode.Row;
			SelectRange(new Range(cell._row, rows ? 0 : cell._column, cell._row + cell.RowSpan - 1,
				rows ? grid.ColumnsCount - 1 : cell._column + cell.ColumnSpan - 1), true);
			if (!old.Equals(ActivePosition)) {
				var context = new CellContext(grid, ActivePosition, cell);
				foreach (var controller in cell.Controllers) {
					controller.OnFocusEntered(context, EventArgs.Empty);
				}
			}
		}
		grid.Invalidate();
		return cell != null;
	}

	public bool IsSelectedCell(Position position) => _selected.Contains(position);

	public void SelectRange(Range range, bool select) {
		foreach (var p in range.Positions()) {
			if (select) {
				_selected.Add(p);
			}
			else {
				_selected.Remove(p);
			}
		}
		grid.Invalidate();
	}

	public RangeRegion GetSelectionRegion() => new(_selected);
}

public class Grid : Panel {
	Cell[,] _map = new Cell[0, 0];
	// _ys[r] and _xs[c] are the unscrolled top of row r and left of column c; the last entry is the total.
	int[] _ys = { 0 }, _xs = { 0 };
	int _fixedRows, _fixedColumns;
	bool _vBar, _hBar;
	readonly ToolTip _tip = new();
	readonly Brush _selectedBrush = new SolidBrush(Color.FromArgb(70, SystemColors.Highlight));
	readonly Pen _focusPen = new(SystemColors.Highlight, 2);

	public event ScrollPositionChangedEventHandler VScrollPositionChanged, HScrollPositionChanged;

	public Grid() {
		SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
			| ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		Selection = new SelectionBase(this);
		VScrollBar.ValueChanged += (s, e) => Scrolled(VScrollBar, () => VScrollPositionChanged?.Invoke(this, new()));
		HScrollBar.ValueChanged += (s, e) => Scrolled(HScrollBar, () => HScrollPositionChanged?.Invoke(this, new()));
		Controls.Add(VScrollBar);
		Controls.Add(HScrollBar);
		UpdateLayout();
	}

	public int DefaultWidth { get; set; } = 50;
	public int DefaultHeight { get; set; } = 20;
	public bool EnableSort { get; set; }
	public CellOptimizeMode OptimizeMode { get; set; }
	public GridSelectionMode SelectionMode { get; set; }
	public SelectionBase Selection { get; }
	public List<RowInfo> Rows { get; } = new();
	public List<ColumnInfo> Columns { get; } = new();
	public int RowsCount => Rows.Count;
	public int ColumnsCount => Columns.Count;
	public VScrollBar VScrollBar { get; } = new() { Visible = false, TabStop = false };
	public HScrollBar HScrollBar { get; } = new() { Visible = false, TabStop = false };
	public int FixedRows { get => _fixedRows; set { _fixedRows = value; UpdateLayout(); } }
	public int FixedColumns { get => _fixedColumns; set { _fixedColumns = value; UpdateLayout(); } }
	public string ToolTipText { get => _tip.GetToolTip(this); set => _tip.SetToolTip(this, value); }

	public Cell this[int row, int column] {
		get => GetCell(row, column);
		set {
			Remove(GetCell(row, column));
			if (value != null) {
				value.Grid?.Remove(value);
				value._row = row;
				value._column = column;
				value.Grid = this;
				Map(value);
			}
			Invalidate();
		}
	}

	public Cell GetCell(int row, int column) {
		return row >= 0 && column >= 0 && row < RowsCount && column < ColumnsCount ? _map[row, column] : null;
	}

	public Cell GetCell(Position position) => GetCell(position.Row, position.Column);

	// Keeps the cells, rows and columns that still fit.
	public void Redim(int rows, int columns) {
		var cells = _map.Cast<Cell>().Where(c => c != null).Distinct().ToList();
		_map = new Cell[rows, columns];
		SetCount(Rows, rows, i => new RowInfo(this, i));
		SetCount(Columns, columns, i => new ColumnInfo(this, i));
		foreach (var cell in cells) {
			if (cell._row < rows && cell._column < columns) {
				Map(cell);
			}
			else {
				cell.Grid = null;
			}
		}
		UpdateLayout();
	}

	static void SetCount<T>(List<T> list, int count, Func<int, T> create) {
		if (list.Count > count) {
			list.RemoveRange(count, list.Count - count);
		}
		while (list.Count < count) {
			list.Add(create(list.Count));
		}
	}

	// Points every position the cell spans to it, removing the cells it overlaps.
	internal void Map(Cell cell) {
		foreach (var p in Span(cell)) {
			var other = _map[p.Row, p.Column];
			if (other != null && other != cell) {
				Remove(other);
			}
			_map[p.Row, p.Column] = cell;
		}
		Invalidate();
	}

	internal void Unmap(Cell cell) {
		foreach (var p in Span(cell)) {
			if (_map[p.Row, p.Column] == cell) {
				_map[p.Row, p.Column] = null;
			}
		}
	}

	void Remove(Cell cell) {
		if (cell != null) {
			Unmap(cell);
			cell.Grid = null;
		}
	}

	IEnumerable<Position> Span(Cell cell) {
		return new Range(cell._row, cell._column, Math.Min(RowsCount, cell._row + cell.RowSpan) - 1,
			Math.Min(ColumnsCount, cell._column + cell.ColumnSpan) - 1).Positions();
	}

	static int Fixed(int[] starts, int count) => starts[Math.Min(count, starts.Length - 1)];

	internal void UpdateLayout() {
		_ys = Starts(Rows.Select(r => r.Height));
		_xs = Starts(Columns.Select(c => c.Width));
		int w = ClientSize.Width, h = ClientSize.Height, sw = SystemInformation.VerticalScrollBarWidth, sh = SystemInformation.HorizontalScrollBarHeight;
		int th = _ys[_ys.Length - 1], tw = _xs[_xs.Length - 1], fh = Fixed(_ys, FixedRows), fw = Fixed(_xs, FixedColumns);
		_vBar = th > h;
		_hBar = tw > w - (_vBar ? sw : 0);
		_vBar = th > h - (_hBar ? sh : 0);
		int vh = h - (_hBar ? sh : 0), vw = w - (_vBar ? sw : 0);
		SetBar(VScrollBar, _vBar, new Rectangle(w - sw, 0, sw, vh), th - fh, vh - fh, DefaultHeight);
		SetBar(HScrollBar, _hBar, new Rectangle(0, h - sh, vw, sh), tw - fw, vw - fw, DefaultWidth);
		Invalidate();
	}

	static int[] Starts(IEnumerable<int> sizes) {
		var starts = new List<int> { 0 };
		foreach (var s in sizes) {
			starts.Add(starts[starts.Count - 1] + s);
		}
		return starts.ToArray();
	}

	// Scroll bar values are pixels of the scrolling part.
	static void SetBar(ScrollBar bar, bool show, Rectangle bounds, int total, int view, int step) {
		bar.Bounds = bounds;
		bar.Visible = show;
		bar.Maximum = Math.Max(0, total - 1);
		bar.LargeChange = Math.Max(1, view);
		bar.SmallChange = Math.Max(1, step);
		Clamp(bar);
	}

	static int MaxValue(ScrollBar bar) => Math.Max(bar.Minimum, bar.Maximum - bar.LargeChange + 1);

	static bool Clamp(ScrollBar bar) {
		if (bar.Value <= MaxValue(bar)) {
			return true;
		}
		bar.Value = MaxValue(bar);
		return false;
	}

	void Scrolled(ScrollBar bar, Action raise) {
		if (Clamp(bar)) {
			raise();
			Invalidate();
		}
	}

	protected override void OnResize(EventArgs e) {
		base.OnResize(e);
		UpdateLayout();
	}

	int Y(int row) => _ys[row] - (row >= FixedRows ? VScrollBar.Value : 0);
	int X(int column) => _xs[column] - (column >= FixedColumns ? HScrollBar.Value : 0);

	Rectangle CellRectangle(Cell cell) {
		int r2 = Math.Min(RowsCount, cell._row + cell.RowSpan), c2 = Math.Min(ColumnsCount, cell._column + cell.ColumnSpan);
		return new Rectangle(X(cell._column), Y(cell._row), _xs[c2] - _xs[cell._column], _ys[r2] - _ys[cell._row]);
	}

	public Position PositionAtPoint(Point point) {
		int row = Find(_ys, FixedRows, VScrollBar.Value, point.Y), column = Find(_xs, FixedColumns, HScrollBar.Value, point.X);
		return row < 0 || column < 0 ? Position.Empty : new Position(row, column);
	}

	static int Find(int[] starts, int fixedCount, int scroll, int v) {
		int f = Fixed(starts, fixedCount);
		if (v >= f) {
			v += scroll;
		}
		for (int i = v >= f ? fixedCount : 0; i + 1 < starts.Length; i++) {
			if (v >= starts[i] && v < starts[i + 1]) {
				return i;
			}
		}
		return -1;
	}

	// Draws the scrolling part first, then the fixed rows and columns over it; each cell once over its span.
	protected override void OnPaint(PaintEventArgs e) {
		base.OnPaint(e);
		var g = e.Graphics;
		var cache = new GraphicsCache(g);
		int fh = Fixed(_ys, FixedRows), fw = Fixed(_xs, FixedColumns);
		int vh = ClientSize.Height - (_hBar ? HScrollBar.Height : 0), vw = ClientSize.Width - (_vBar ? VScrollBar.Width : 0);
		foreach (bool fixedRows in new[] { false, true }) {
			foreach (bool fixedColumns in new[] { false, true }) {
				var clip = Rectangle.FromLTRB(fixedColumns ? 0 : fw, fixedRows ? 0 : fh, fixedColumns ? Math.Min(fw, vw) : vw, fixedRows ? Math.Min(fh, vh) : vh);
				if (clip.Width <= 0 || clip.Height <= 0) {
					continue;
				}
				var drawn = new HashSet<Cell>();
				for (int r = fixedRows ? 0 : FixedRows; r < (fixedRows ? Math.Min(FixedRows, RowsCount) : RowsCount); r++) {
					if (Y(r) >= clip.Bottom || Y(r) + Rows[r].Height <= clip.Top) {
						continue;
					}
					for (int c = fixedColumns ? 0 : FixedColumns; c < (fixedColumns ? Math.Min(FixedColumns, ColumnsCount) : ColumnsCount); c++) {
						var cell = _map[r, c];
						if (cell != null && X(c) < clip.Right && X(c) + Columns[c].Width > clip.Left && drawn.Add(cell)) {
							DrawCell(g, cache, cell, clip);
						}
					}
				}
			}
		}
		g.ResetClip();
	}

	void DrawCell(Graphics g, GraphicsCache cache, Cell cell, Rectangle clip) {
		var rect = CellRectangle(cell);
		var position = new Position(cell._row, cell._column);
		g.SetClip(Rectangle.Intersect(rect, clip));
		cell.View?.DrawCell(new CellContext(this, position, cell), cache, rect);
		if (Span(cell).Any(Selection.IsSelectedCell)) {
			g.FillRectangle(_selectedBrush, rect);
		}
		if (position.Equals(Selection.ActivePosition)) {
			g.DrawRectangle(_focusPen, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
		}
	}

	// A left or right press focuses the cell (a right press on the selection keeps it, Control adds to it).
	protected override void OnMouseDown(MouseEventArgs e) {
		Focus();
		var position = PositionAtPoint(e.Location);
		var cell = GetCell(position);
		if (cell != null) {
			bool keep = ModifierKeys.HasFlag(Keys.Control) || e.Button == MouseButtons.Right && Selection.IsSelectedCell(position);
			if (e.Button is MouseButtons.Left or MouseButtons.Right) {
				Selection.Focus(position, !keep);
			}
			var context = new CellContext(this, new Position(cell._row, cell._column), cell);
			foreach (var controller in cell.Controllers) {
				controller.OnMouseDown(context, e);
			}
		}
		base.OnMouseDown(e);
	}

	protected override void OnDoubleClick(EventArgs e) {
		base.OnDoubleClick(e);
		BeginEdit(Selection.ActivePosition);
	}

	protected override void OnMouseWheel(MouseEventArgs e) {
		base.OnMouseWheel(e);
		if (_vBar) {
			VScrollBar.Value = Math.Max(0, Math.Min(MaxValue(VScrollBar), VScrollBar.Value - e.Delta / 120 * VScrollBar.SmallChange));
		}
	}

	protected override bool IsInputKey(Keys keyData) {
		return (keyData & Keys.KeyCode) is Keys.Up or Keys.Down or Keys.Left or Keys.Right || base.IsInputKey(keyData);
	}

	// Arrows move the focus to the next cell in that direction, stepping over spans and empty positions.
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);
		var position = Selection.ActivePosition;
		var cell = GetCell(position);
		if (e.Handled || cell == null) {
			return;
		}
		if (e.KeyCode == Keys.F2) {
			BeginEdit(position);
			return;
		}
		var (dr, dc) = e.KeyCode switch { Keys.Up => (-1, 0), Keys.Down => (1, 0), Keys.Left => (0, -1), Keys.Right => (0, 1), _ => (0, 0) };
		if (dr == 0 && dc == 0) {
			return;
		}
		Cell next;
		do {
			position = new Position(position.Row + dr, position.Column + dc);
			next = GetCell(position);
		} while ((next == null || next == cell) && position.Row >= 0 && position.Column >= 0 && position.Row < RowsCount && position.Column < ColumnsCount);
		if (next != null && next != cell) {
			Selection.Focus(position, true);
			Reveal(VScrollBar, next._row >= FixedRows, _ys, FixedRows, next._row, next.RowSpan);
			Reveal(HScrollBar, next._column >= FixedColumns, _xs, FixedColumns, next._column, next.ColumnSpan);
		}
		e.Handled = true;
	}

	// Scrolls so that the span from index over count rows or columns is in view.
	static void Reveal(ScrollBar bar, bool scrolls, int[] starts, int fixedCount, int index, int count) {
		if (!scrolls) {
			return;
		}
		int f = Fixed(starts, fixedCount), start = starts[index] - f, end = starts[Math.Min(index + count, starts.Length - 1)] - f;
		int v = Math.Min(start, Math.Max(bar.Value, end - bar.LargeChange));
		bar.Value = Math.Max(0, Math.Min(MaxValue(bar), v));
	}

	// Opens the cell's editor over the cell.
	void BeginEdit(Position position) {
		var cell = GetCell(position);
		if (cell?.Editor != null) {
			var rect = CellRectangle(cell);
			rect.Width -= 1;
			cell.Editor.BeginEdit(new CellContext(this, new Position(cell._row, cell._column), cell), rect);
		}
	}
}
