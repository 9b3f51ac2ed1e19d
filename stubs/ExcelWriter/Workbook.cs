// Stand-in for Infragistics.Documents.Excel's Workbook: collects worksheets in memory; Save writes them to an
// .xlsx file through ClosedXML.
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel2007 }

    public class Workbook
    {
        public Workbook(WorkbookFormat format)
        {
        }

        public WorksheetCollection Worksheets { get; } = new();
        public WorkbookWindowOptions WindowOptions { get; } = new();

        public void Save(string fileName)
        {
            using var book = new XLWorkbook();
            foreach (Worksheet sheet in Worksheets.Items)
            {
                IXLWorksheet target = book.Worksheets.Add(sheet.Name);
                target.ColumnWidth = sheet.DefaultColumnWidth / 256.0;
                foreach (var cell in sheet.Cells)
                    cell.Value.WriteTo(target.Cell(cell.Key.Row + 1, cell.Key.Column + 1));
                // A one-cell region merges nothing, so it is left out of the file.
                foreach (var (firstRow, firstColumn, lastRow, lastColumn) in sheet.MergedCellsRegions.Regions)
                    if (lastRow > firstRow || lastColumn > firstColumn)
                        target.Range(firstRow + 1, firstColumn + 1, lastRow + 1, lastColumn + 1).Merge();
                if (sheet == WindowOptions.SelectedWorksheet)
                    target.SetTabActive().TabSelected = true;
                else if (WindowOptions.SelectedWorksheet != null)
                    target.TabSelected = false;
            }
            book.SaveAs(fileName);
        }
    }

    public class WorksheetCollection
    {
        internal readonly List<Worksheet> Items = new();

        /// <summary>
        /// Infragistics rejects a sheet name that is already in use when the sheet is added. This
        /// stub accepts any name, so a duplicate fails only in Save, when ClosedXML adds the sheet.
        /// </summary>
        public Worksheet Add(string name)
        {
            var sheet = new Worksheet(name);
            Items.Add(sheet);
            return sheet;
        }
    }

    public class WorkbookWindowOptions
    {
        public Worksheet SelectedWorksheet { get; set; }
    }
}
