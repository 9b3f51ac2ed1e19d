// Stand-in for SourceGrid's cells: a cell with its value, view, span, controllers and editor; the
// controller that raises events with the CellContext as sender; the text box editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SourceGrid.Cells {
	/// <summary>
	/// Cell holds its value and span and the grid it sits in; setting either repaints or remaps it
	/// there. CustomEvents passes focus and mouse events on with the CellContext as sender. The
	/// TextBox editor overlays the cell: Enter or leaving it converts the text and raises
	/// Validating, Escape drops the edit, and a FormatException drops it as well.
	/// </summary>
	public class Cell {
		internal int _row, _column;
		internal readonly List<CustomEvents> Controllers = new();
		int _rowSpan = 1, _columnSpan = 1;
		object _value;

		public Cell() { }
		public Cell(object value) { _value = value; }

		public Grid Grid { get; internal set; }
		public RowInfo Row => Grid?.Rows[_row];
		public ColumnInfo Column => Grid?.Columns[_column];
		public Views.Cell View { get; set; } = Views.Cell.Default;
		public EditorBase Editor { get; set; }

		public virtual object Value {
			get => _value;
			set { _value = value; Grid?.Invalidate(); }
		}

		public int RowSpan { get => _rowSpan; set => Respan(value, _columnSpan); }
		public int ColumnSpan { get => _columnSpan; set => Respan(_rowSpan, value); }

		void Respan(int rows, int columns) {
			Grid?.Unmap(this);
			_rowSpan = rows;
			_columnSpan = columns;
			Grid?.Map(this);
		}

		public void AddController(CustomEvents controller) {
			Controllers.Add(controller);
		}

		public override string ToString() {
			return Convert.ToString(Value);
		}
	}
}

namespace SourceGrid.Cells.Controllers {
	public class CustomEvents {
		public event EventHandler FocusEntered;
		public event MouseEventHandler MouseDown;

		public virtual void OnFocusEntered(CellContext sender, EventArgs e) {
			FocusEntered?.Invoke(sender, e);
		}

		public virtual void OnMouseDown(CellContext sender, MouseEventArgs e) {
			MouseDown?.Invoke(sender, e);
		}
	}
}

namespace SourceGrid.Cells.Editors {
	public abstract class EditorBase(Type valueType) {
		public Type ValueType { get; } = valueType;
		public event EventHandler<ValidatingCellEventArgs> Validating;

		internal abstract void BeginEdit(CellContext context, Rectangle bounds);

		// Converts the text to ValueType and raises Validating; the cell takes the value unless cancelled.
		protected void Apply(CellContext context, string text) {
			object value;
			try {
				value = Convert.ChangeType(text, ValueType);
			}
			catch (FormatException) {
				return;
			}
			var e = new ValidatingCellEventArgs(value);
			Validating?.Invoke(context, e);
			if (!e.Cancel) {
				context.Cell.Value = e.NewValue;
			}
		}
	}

	public class TextBox(Type valueType) : EditorBase(valueType) {
		System.Windows.Forms.TextBox _box;

		internal override void BeginEdit(CellContext context, Rectangle bounds) {
			var box = _box = new System.Windows.Forms.TextBox { Bounds = bounds, Text = Convert.ToString(context.Cell.Value) };
			box.PreviewKeyDown += (s, e) => e.IsInputKey |= e.KeyCode is Keys.Enter or Keys.Escape;
			box.KeyDown += (s, e) => {
				if (e.KeyCode is Keys.Enter or Keys.Escape) {
					e.Handled = e.SuppressKeyPress = true;
					End(context, e.KeyCode == Keys.Enter, true);
				}
			};
			box.Leave += (s, e) => End(context, true, false);
			context.Grid.Controls.Add(box);
			box.BringToFront();
			box.Focus();
			box.SelectAll();
		}

		void End(CellContext context, bool apply, bool refocus) {
			var box = _box;
			if (box == null) {
				return;
			}
			_box = null;
			if (apply) {
				Apply(context, box.Text);
			}
			if (refocus) {
				context.Grid.Focus();
			}
			context.Grid.Controls.Remove(box);
			box.Dispose();
		}
	}
}
