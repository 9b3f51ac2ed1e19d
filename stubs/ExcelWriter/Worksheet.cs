// Stand-in for Infragistics.Documents.Excel's worksheet, rows, cells and cell formats: values and formats kept in
// memory until Workbook.Save hands them to ClosedXML.
using System;
using System.Collections.Generic;
using System.Drawing;
using ClosedXML.Excel;

namespace Infragistics.Documents.Excel
{
    public enum HorizontalCellAlignment { Default, Left, Right }

    public enum VerticalCellAlignment { Default, Center }

    // Default draws the usual thin cell border; None draws no border.
    public enum CellBorderLineStyle { None, Default }

    public class Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), WorksheetCell> Cells = new();

        internal Worksheet(string name)
        {
            Name = name;
            Rows = new(row => new WorksheetRow(new(column => GetCell(row, column))));
        }

        public string Name { get; }
        /// <summary>In 1/256 of a character width.</summary>
        public int DefaultColumnWidth { get; set; } = 8 * 256;
        public IndexedCollection<WorksheetRow> Rows { get; }
        public WorksheetMergedCellsRegionCollection MergedCellsRegions { get; } = new();

        private WorksheetCell GetCell(int row, int column)
        {
            if (!Cells.TryGetValue((row, column), out WorksheetCell cell))
                Cells.Add((row, column), cell = new WorksheetCell());
            return cell;
        }
    }

    public class IndexedCollection<T>(Func<int, T> get)
    {
        public T this[int index] => get(index);
    }

    public class WorksheetRow(IndexedCollection<WorksheetCell> cells)
    {
        public IndexedCollection<WorksheetCell> Cells { get; } = cells;
    }

    public class WorksheetMergedCellsRegionCollection
    {
        internal readonly List<(int, int, int, int)> Regions = new();

        /// <summary>
        /// Infragistics returns the new region and rejects one that overlaps an existing merged
        /// region. This stub returns nothing and keeps every region it is given without checking
        /// for overlaps.
        /// </summary>
        public void Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            Regions.Add((firstRow, firstColumn, lastRow, lastColumn));
        }
    }

    public class WorksheetCell
    {
        public object Value { get; set; }
        public WorksheetCellFormat CellFormat { get; } = new();

        internal void WriteTo(IXLCell cell)
        {
            // Excel has no NaN or infinite numbers: they are written as #NUM!.
            cell.Value = Value switch
            {
                null or DBNull => Blank.Value,
                double number when double.IsNaN(number) || double.IsInfinity(number) => XLError.NumberInvalid,
                _ => XLCellValue.FromObject(Value),
            };
            WorksheetCellFormat format = CellFormat;
            IXLStyle style = cell.Style;
            if (format.FormatString != null)
                style.NumberFormat.Format = format.FormatString;
            if (format.Alignment != HorizontalCellAlignment.Default)
                style.Alignment.Horizontal = format.Alignment == HorizontalCellAlignment.Left ? XLAlignmentHorizontalValues.Left : XLAlignmentHorizontalValues.Right;
            if (format.VerticalAlignment == VerticalCellAlignment.Center)
                style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            style.Border.LeftBorder = Border(format.LeftBorderStyle);
            style.Border.TopBorder = Border(format.TopBorderStyle);
            style.Border.RightBorder = Border(format.RightBorderStyle);
            style.Border.BottomBorder = Border(format.BottomBorderStyle);
            if (format.Fill != null)
                style.Fill.BackgroundColor = XLColor.FromArgb(format.Fill.Color.ToArgb());
        }

        private static XLBorderStyleValues Border(CellBorderLineStyle style)
        {
            return style == CellBorderLineStyle.Default ? XLBorderStyleValues.Thin : XLBorderStyleValues.None;
        }
    }

    public class WorksheetCellFormat
    {
        public string FormatString { get; set; }
        public HorizontalCellAlignment Alignment { get; set; }
        public VerticalCellAlignment VerticalAlignment { get; set; }
        public CellBorderLineStyle LeftBorderStyle { get; set; }
        public CellBorderLineStyle TopBorderStyle { get; set; }
        public CellBorderLineStyle RightBorderStyle { get; set; }
        public CellBorderLineStyle BottomBorderStyle { get; set; }
        public CellFill Fill { get; set; }
    }

    public class CellFill
    {
        private CellFill(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        public static CellFill CreateSolidFill(Color color)
        {
            return new CellFill(color);
        }
    }
}
