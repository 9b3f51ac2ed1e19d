/*
 * Opens a new visible Excel instance, lets the user pick a workbook and writes the results shown
 * in the main grid for the current sample into its "RawData" sheet. Rows from 4 down are sorted by
 * product code and then product name. The product code and name come from the sample's batch
 * records, and FindOrAppendRow picks or adds the row for them. Each result cell then goes into the
 * column that FindOrAppendColumn finds or adds for its result code, and the sheet is sorted again.
 * Excel's events, calculation, alerts and screen updating stay off during the writes, and every
 * held COM reference is released in finally blocks.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using SourceGrid;
using SuperDataSet;
using Application = Microsoft.Office.Interop.Excel.Application;
using Range = Microsoft.Office.Interop.Excel.Range;

// ReSharper disable PossibleInvalidOperationException

namespace SuperCell
{
    public static class MethodLimits
    {
        /// <summary>
        /// One-based sheet column numbers of the fixed leading columns (Time=1 to SampleNumber=4);
        /// result columns start right after the last member, at column 5.
        /// </summary>
        enum HeaderColumns
        {
            Time = 1,
            ProductCode,
            ProductName,
            SampleNumber
        }

        /// <summary>
        /// Set at the start of Add and released and nulled at its end; the helpers get it passed as
        /// an argument.
        /// </summary>
        static Application _xl;
        public static void Add()
        {
            _xl = new Application();
            _xl.Visible = true;

            // An Excel open dialog, so Execute below opens the chosen file in this same Excel
            // instance.
            var fd = _xl.FileDialog[MsoFileDialogType.msoFileDialogOpen];
            // ReSharper disable once PossibleNullReferenceException
            fd.AllowMultiSelect = false;
            fd.Title = @"Select Workbook";

            // Starts at the last workbook chosen, which is stored back into the settings once a
            // file is picked.
            fd.InitialFileName = Settings1.Default.DefaultWorkbook;

            try
            {
                // Show returns 0 on cancel; the return then still runs the outer finally, which
                // releases the dialog and Excel.
                if (fd.Show() != 0)        // if result successful
                {
                    // ReSharper disable once PossibleNullReferenceException
                    var fileName = fd.SelectedItems.Item(1);
                    Settings1.Default.DefaultWorkbook = fileName;
                    Settings1.Default.Save();

                    fd.Execute();
                }
                else
                {
                    return;
                }

                _xl.EnableEvents = false;
                _xl.Calculation = XlCalculation.xlCalculationManual;
                _xl.DisplayAlerts = false;
                _xl.ScreenUpdating = false;
                _xl.Cursor = XlMousePointer.xlWait;

                var wbs = _xl.Workbooks;
                Sheets wss = null;
                // The last workbook in the collection is taken to be the one Execute just opened.
                var wb = wbs[_xl.Workbooks.Count]; // or wb.Sheets dont matter
                Worksheet erws = null;
                Sort srt = null;
                try
                {
                    const string rawDataSheet = @"RawData";
                    wss = wb.Worksheets;
                    // When the sheet is missing, an error box is shown and the method returns; the
                    // finally blocks still restore settings and release objects.
                    try { erws = (Worksheet)wss[rawDataSheet]; } catch (Exception exp) { MessageBox.Show(MainForm.Mainform, @"Expected worksheet missing '" + rawDataSheet + "\r\n" + exp.Message + @"'.", System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
                    srt = erws.Sort;
                    // No header guess, because the sort range starts at row 4, so rows 1 to 3 stay
                    // in place; row 1 holds the result-code headers.
                    srt.Header = XlYesNoGuess.xlNo;
                    srt.MatchCase = false;
                    srt.Orientation = XlSortOrientation.xlSortRows;
                    srt.SortFields.Clear();

                    // ReSharper disable once PossibleNullReferenceException
                    // ReSharper disable once AssignNullToNotNullAttribute
                    srt.SetRange(erws.Range[4 + @":" + erws.Cells.Rows.Count, Type.Missing]);

                    // Keys are column 2 (product code), then column 3 (product name); a missing
                    // Order leaves Excel's default ascending order.
                    srt.SortFields.Add(Key: erws.Columns[(int)HeaderColumns.ProductCode] as Range, SortOn: Type.Missing, Order: Type.Missing, DataOption: Type.Missing, CustomOrder: Type.Missing);
                    srt.SortFields.Add(Key: erws.Columns[(int)HeaderColumns.ProductName] as Range, SortOn: Type.Missing, Order: Type.Missing, DataOption: Type.Missing, CustomOrder: Type.Missing);

                    srt.Apply();

                    // Sample number leads to DataFileName in TableSuperBatch, then to SampleName
                    // in TableBatch; quotes are doubled for the filter syntax, and a lookup with
                    // no rows yields "".
                    var sampleNumber = SuperSelection.GetSampleNumber();
                    var batchRows = superDataSet.TableSuperBatch.Select(@"SampleNumber='" + (sampleNumber ?? "").Replace("'", "''") + "'");
                    var dataFileName = batchRows.Length != 0 ? (string)batchRows[0]["DataFileName"] : "";
                    batchRows = superDataSet.TableBatch.Select(@"DataFileName='" + dataFileName.Replace("'", "''") + "'");
                    var sampleName = batchRows.Length != 0 ? (string)batchRows[0]["SampleName"] : "";
                    // Group 1 is the first run of letters or digits and group 2 the rest: "AB12
                    // Blue" gives code "AB12" and name "Blue", while "AB-12 X" gives "AB" and "-12
                    // X". An empty name matches nothing, so both are "".
                    var regex = new Regex(@"([\p{L}\p{N}]+)(.*)");
                    var match = regex.Match(sampleName);
                    var productCode = match.Groups[1].Value.Trim();
                    var productName = match.Groups[2].Value.Trim();
                    var erren = FindOrAppendRow(_xl, erws, productCode, productName, sampleNumber);

                    var grid = MainForm.Mainform.SuperGrid;
                    // Columns outer, rows inner; when two result cells share a ResultCode, the
                    // later one in this order overwrites the value in the same sheet cell.
                    for (var col = 0; col < grid.ColumnsCount; col++)
                        for (var row = 0; row < grid.RowsCount; row++)
                        {
                            var cell = grid.GetCell(row, col) as CellResult;
                            if (cell == null) continue;
                            // ReSharper disable once PossibleNullReferenceException
                            var ercol = FindOrAppendColumn(_xl, erws, cell.ResultCode);
                            var errng = erws.Cells[erren, ercol] as Range;
                            // ReSharper disable once PossibleNullReferenceException
                            errng.NumberFormat = @"0.00";
                            errng.Value = cell.Result;
                        }

                    // ReSharper disable once PossibleNullReferenceException
                    // ReSharper disable once AssignNullToNotNullAttribute
                    srt.SetRange(erws.Range[4 + @":" + erws.Cells.Rows.Count, Type.Missing]);
                    // Sorting again moves a newly appended row into product order within the same
                    // row-4-down range.
                    srt.Apply();

                }
                finally
                {
                    // Calculation is set to automatic whatever it was before the workbook was
                    // opened.
                    _xl.EnableEvents = true;
                    _xl.Calculation = XlCalculation.xlCalculationAutomatic;
                    _xl.DisplayAlerts = true;
                    _xl.ScreenUpdating = true;

                    // Released in reverse order of acquisition: sort, sheet, sheets, workbook,
                    // workbooks.
                    if (srt != null) Marshal.ReleaseComObject(srt);
                    srt = null;

                    if (erws != null) Marshal.ReleaseComObject(erws);
                    erws = null;

                    if (wss != null) Marshal.ReleaseComObject(wss);
                    wss = null;

                    if (wb != null) Marshal.ReleaseComObject(wb);
                    wb = null;

                    if (wbs != null) Marshal.ReleaseComObject(wbs);
                    wbs = null;

                    _xl.Cursor = XlMousePointer.xlDefault;

                    // Collects leftover wrappers of the Range and other COM objects that are not
                    // released explicitly.
                    GC.Collect();
                }
            }
            finally
            {
                if (fd != null) Marshal.ReleaseComObject(fd);
                fd = null;

                // Only drops this process's reference; Quit is never called, so the Excel window
                // stays open.
                if (_xl != null) Marshal.ReleaseComObject(_xl);
                _xl = null;

                GC.Collect();
            }
        }

        /// <summary>
        /// Matches compoundname exactly in row 1, from column findAfter to the used-range column
        /// count. Match returns a position relative to that start: a hit at position 3 gives 5 - 1
        /// + 3 = 7. When there is no match, WorksheetFunction.Match throws, and the catch appends a
        /// new header instead.
        /// </summary>
        static int FindOrAppendColumn(Application xl, Worksheet ws, string compoundname)
        {
            // Last enum member plus one, which is 5, so any added header column moves the start of
            // the search.
            var findAfter = (int)Enum.GetValues(typeof(HeaderColumns)).Cast<HeaderColumns>().Last()+1;
            int dcol;
            try
            {
                // Find column named 'Compound' plus 'ResultCode' as found in raw data files
                dcol = Convert.ToInt32(xl.WorksheetFunction.Match(compoundname, ws.Cells.Range[ws.Cells[1, findAfter], ws.Cells[1, ws.UsedRange.Columns.Count]], 0));
            } catch (Exception)
            {
                // Search for last non-empty cell in row #1 (指定文字 and 項目名), then append an additional column right of the last non-empty cell (from 【段階的評価】).
                dynamic col = (ws.Rows[1, Type.Missing] as Range).Find("*", ws.Cells[1, 1], Type.Missing, Type.Missing, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious).Column;
                // Searching backwards from A1 wraps to the last non-empty cell of row 1; with the
                // last header in column 9, the new one goes to column 10.
                int addAfter = col + 1;
                var newCell = ws.Cells[1, addAfter] as Range;
                // ReSharper disable once PossibleNullReferenceException
                newCell.NumberFormat = @"@";
                newCell.Value = compoundname;
                return addAfter;
            }
            return findAfter - 1 + dcol;
        }

        /// <summary>
        /// Finds the first row with the product code, then searches the sample-number column from
        /// that row down. A hit at position 3 from row 10 gives row 12, which is reused only if it
        /// still carries this product code. Any failed step appends a row instead, and the four
        /// header cells of the chosen row are then written.
        /// </summary>
        static int FindOrAppendRow(Application xl, Worksheet ws, string productCode, string productName, string sampleNumber)
        {
            dynamic dnxrow;
            int drow;
            try
            {
                // Find row holding the Product Code
                drow = Convert.ToInt32(xl.WorksheetFunction.Match(productCode, ws.UsedRange.Columns[(int)HeaderColumns.ProductCode], 0));
                try
                {
                    int xrow = drow - 1 + Convert.ToInt32(xl.WorksheetFunction.Match(sampleNumber, ws.Cells.Range[ws.Cells[drow, (int)HeaderColumns.SampleNumber], ws.Cells[ws.UsedRange.Rows.Count, (int)HeaderColumns.SampleNumber]], 0));
                    // The row found may belong to a later product with the same sample number, so
                    // it is cleared and reused only when its product code equals this one; else the
                    // catch below appends a new row.
                    if (productCode == (string)(ws.Cells[xrow, (int)HeaderColumns.ProductCode] as Range).Text)
                    {
                        // Clear results on row if already added only if Product Code the same as potential matched Previous Sample Number.
                        (ws.Rows[xrow, Type.Missing] as Range).ClearContents();
                    }
                    else
                        throw new InvalidOperationException("The sample number is another product's.");
                    drow = xrow;
                }
                catch (Exception)
                {
                    // Search for last non-empty row, then append a new row below it.
                    dnxrow = ws.Cells.Find("*", ws.Cells[ws.Rows.Count, 1], Type.Missing, Type.Missing, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious).Row + 2;
                    drow = dnxrow;
                }
            }
            catch (Exception)
            {
                // Search for last non-empty row, then append a new row below it.
                dnxrow = ws.Cells.Find("*", ws.Cells[ws.Rows.Count, 1], Type.Missing, Type.Missing, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious).Row + 2;
                drow = dnxrow;
            }

            // Refills the header cells of a reused row after ClearContents, and sets them on a new
            // one; the caller writes the result columns.
            var timeCell = ws.Cells[drow, (int)HeaderColumns.Time] as Range;
            // The time of this write, so a reused row shows the latest update.
            timeCell.NumberFormat = @"yyyy/mm/dd hh:mm:ss";
            timeCell.Value = DateTime.Now;

            var productCodeCell = ws.Cells[drow, (int)HeaderColumns.ProductCode] as Range;
            productCodeCell.NumberFormat = @"@";
            productCodeCell.Value = productCode;

            var productNameCell = ws.Cells[drow, (int)HeaderColumns.ProductName] as Range;
            productNameCell.NumberFormat = @"@";
            productNameCell.Value = productName;

            var sampleNumberCell = ws.Cells[drow, (int)HeaderColumns.SampleNumber] as Range;
            sampleNumberCell.NumberFormat = @"@";
            sampleNumberCell.Value = sampleNumber;

            return drow;
        }
    }
}
