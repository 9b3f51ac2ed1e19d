/*
 * Lays out one sample's compounds against its dilutions and signals, lets the user judge peaks and
 * results, and exports the outcome. LoadDataSet must run first. It stores the SuperDataSet and
 * builds the layout: two header rows, three label columns, then one row per separation of each
 * compound. A result cell in column 0 spans all adjacent compounds that share a result code. The
 * other methods walk this layout to recompute results, fill a quick-jump list, write LIMS rows or
 * build an Excel workbook. The selection setters change peak, compound or result state, then
 * re-decide the affected sums and repaint.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SourceGrid.Cells;
using Infragistics.Documents.Excel;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;

namespace SuperCell {
	// https://www.codeproject.com/Articles/20544/SourceGrid-Tutorials
	public class SuperGrid : SourceGrid.Grid {
		/// <summary>
		/// _nHeaderColumn counts the label columns (result, compound, separation) in front of the
		/// data columns. _nHeaderRow mirrors FixedRows, so both are 2 after construction.
		/// </summary>
		private int _nHeaderColumn, _nHeaderRow;
		/// <summary>
		/// These hold the last scroll values seen while the control had a real size. OnResize puts
		/// them back.
		/// </summary>
		private int _scrollv, _scrollh;

		/// <summary>
		/// Adds the grid to the parent, fixes the first three columns and two rows, and wires the
		/// input events. Key-up and mouse-down pass the active or clicked position to
		/// SelectQuickCompound, so the main form's quick bar follows the grid.
		/// </summary>
		public SuperGrid(Control parent) {
			parent.Controls.Add(this);

			DefaultWidth = 85;
			DefaultHeight = 50;
			Dock = DockStyle.Fill;
			EnableSort = true;
			FixedColumns = 3;
			FixedRows = 2;
			_nHeaderColumn = 3;
			_nHeaderRow = this.FixedRows;
			Location = new Point(3, 3);
			BorderStyle = BorderStyle.FixedSingle;
			Name = "GR";
			OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
			SelectionMode = SourceGrid.GridSelectionMode.Row;
			Size = new Size(716, 419);
			TabIndex = 4;
			TabStop = true;
			this.ToolTipText = "";
			this.KeyUp += new KeyEventHandler((object sender, KeyEventArgs e) => {
				SelectQuickCompound(Selection.ActivePosition);
			});
			this.MouseDown += new MouseEventHandler((object sender, MouseEventArgs e) => {
				var position = PositionAtPoint(e.Location);
				// A right-click on a cell outside the selection first moves focus there, so a
				// context menu acts on the clicked row. A right-click inside the current selection
				// leaves it alone.
				if (e.Button == MouseButtons.Right && !Selection.IsSelectedCell(position)) {
					Selection.Focus(position, true);
				}
				SelectQuickCompound(position);
			});
			this.PreviewKeyDown += new PreviewKeyDownEventHandler((object sender, PreviewKeyDownEventArgs e) => {
			});
			this.VScrollPositionChanged += new SourceGrid.ScrollPositionChangedEventHandler((object sender, SourceGrid.ScrollPositionChangedEventArgs e) => {
				// Skipping zero-size states keeps a minimized control, whose scrollbars reset,
				// from overwriting the remembered positions.
				if (this.Width > 0 && this.Height > 0) {
					_scrollv = this.VScrollBar.Value;
				}
			});
			this.HScrollPositionChanged += new SourceGrid.ScrollPositionChangedEventHandler((object sender, SourceGrid.ScrollPositionChangedEventArgs e) => {
				if (this.Width > 0 && this.Height > 0) {
					_scrollh = this.HScrollBar.Value;
				}
			});

		}

		/// <summary>
		/// Compound, result and separation label cells widen the selection across the cell's row
		/// span, from the first data column to the last column. For example, a compound at row 5
		/// spanning three separations selects rows 5 to 7. Then the main form is told which
		/// compound is meant. That name comes from the cell itself, from the result's first
		/// compound, or from the CompoundName column of the separation's or sample compound's data
		/// row.
		/// </summary>
		private void SelectQuickCompound(SourceGrid.Position position) {
			var cell = (CellRoot)GetCell(position);
			if (cell is CellCompound || cell is CellResult || cell is CellSeparation) {
				this.Selection.Focus(position, true);
				// The range starts at _nHeaderColumn, so it holds the peak cells that the state
				// setters below act on.
				var range = new SourceGrid.Range(position.Row, this._nHeaderColumn, position.Row + cell.RowSpan - 1, this.ColumnsCount - 1);
				this.Selection.SelectRange(range, true);
			}
			var cellCompound = cell as CellCompoundRoot;
			if (cellCompound != null) {
				MainForm.Mainform.SelectQuickCompound(string.Format("{0}", cellCompound));
			}
			var cellResult = cell as CellResult;
			if (cellResult != null) {
				MainForm.Mainform.SelectQuickCompound(string.Format("{0}", cellResult.CellCompoundList[0]));
			}
			var cellSeparation = cell as CellSeparationRoot;
			if (cellSeparation != null) {
				MainForm.Mainform.SelectQuickCompound(string.Format("{0}", cellSeparation.SuperCompoundRow["CompoundName"]));
			}
			var cellSampleCompound = cell as CellSampleCompoundRoot;
			if (cellSampleCompound != null) {
				MainForm.Mainform.SelectQuickCompound(string.Format("{0}", cellSampleCompound.QCompoundRow["CompoundName"]));
			}
		}

		protected override void OnResize(EventArgs e) {
			// Otherwise the scrollbars are not updated correctly.
			base.OnResize(e);
			// A resize can shrink the scroll range, so the saved value is clamped into it. For
			// example, a saved 400 with a new Maximum of 250 restores 250.
			VScrollBar.Value = Math.Max(Math.Min(_scrollv, VScrollBar.Maximum), VScrollBar.Minimum);
			HScrollBar.Value = Math.Max(Math.Min(_scrollh, HScrollBar.Maximum), HScrollBar.Minimum);
		}

		/// <summary>
		/// Set only by LoadDataSet. Every other method reads it, so LoadDataSet must have run
		/// first.
		/// </summary>
		public SuperDataSet SuperDataSet;
		public void LoadDataSet(SuperDataSet superDataSet) {
			SuperDataSet = superDataSet;
			// Row height grows with the number of signals. Three signals give 5 + 3 * 15 = 50
			// pixels.
			DefaultHeight = 5 + superDataSet.SuperCategory.Signals.Count * 15;

			// Total rows are the header rows plus one row per space-separated separation of each
			// compound. "A B" adds 2. An empty string still splits into one element, so every
			// compound gets at least one row.
			int rows = _nHeaderRow;
			foreach (var row in superDataSet.RowsSortedSuperCompound) {
				var separations = row["Separations"].ToString().Split(' ');
				rows += separations.Length;
			}

			var sampleNumber = SuperDataSet.SuperSelection.GetSampleNumber();
			// Collects the distinct dilution levels in this sample's batch rows. Each level
			// becomes one column group.
			var sampleBatchRows = superDataSet.TableSuperBatch.Select("SampleNumber='" + sampleNumber + "'");
			var dilutions = new List<int>();
			foreach (var dr in sampleBatchRows) {
				var dilution = (int)dr["Dilution"];
				if (!dilutions.Contains(dilution)) {
					dilutions.Add(dilution);
				}
			}
			dilutions.Sort();
			// Each dilution group holds one ISTD column plus one column per signal. With 2
			// dilutions and 3 signals that is 3 + 2 * 4 = 11 columns.
			int columns = _nHeaderColumn + dilutions.Count * (1 + superDataSet.SuperCategory.Signals.Count);
			Redim(rows, columns);
			// Clears every cell after Redim, so no cell from an earlier load survives.
			for (int h = 0; h < rows; h++) {
				for (int l = 0; l < columns; l++) {
					this[h, l] = null;
				}
			}

			// r and s are the row and column cursors. nResultCodeStart and nResultCodeCount mark
			// the row block of the current result code. resultI stays -1 unless at least one
			// compound is processed.
			int r = 0, s = 0, nResultCodeStart = _nHeaderRow, nResultCodeCount = 0, resultI = -1;
			// Header cells: column 0 holds the result header across both header rows. Column 1
			// holds the dilution header in row 0 and the signal header in row 1. Column 2 holds
			// the separation header across both rows.
			this[r, s] = new CellHResult { RowSpan = _nHeaderRow };
			Columns[s++].Width = 200;
			this[r, s] = new CellHDilution();
			Rows[r++].Height = 35;
			Columns[s].Width = 170;
			this[r, s] = new CellHSignal();
			Rows[r++].Height = 25;
			s++;
			r = 0;
			Columns[s].Width = 40;
			this[r, s++] = new CellHSeparation { RowSpan = _nHeaderRow };
			r = _nHeaderRow;

			CellResult resultCell = null;
			string lastResultCode = null;
			// Consecutive compounds with equal ResultCode share one CellResult. A code that comes
			// back after a different code starts a new result cell.
			for (int i = 0; i < superDataSet.RowsSortedSuperCompound.Length; i++) {
				if (resultCell == null) {
					resultCell = new CellResult(i);
				}

				s = 0;
				var row = superDataSet.RowsSortedSuperCompound[i];
				string compoundName = row["CompoundName"].ToString();
				string resultCode = row["ResultCode"].ToString();
				// When the code changes, the previous block is closed. Its result cell gets
				// RowSpan equal to the rows collected, is placed at the block's first row in
				// column 0, and decides its sum. The count check skips this for the first
				// compound, since lastResultCode starts as null. For example, codes X, X, Y with
				// 2, 1 and 1 separations give an X block over rows 2 to 4 (span 3) and start Y at
				// row 5.
				if (!resultCode.Equals(lastResultCode)) {
					if (nResultCodeCount > 0) {
						resultCell.RowSpan = nResultCodeCount;
						this[nResultCodeStart, 0] = resultCell;
						resultCell.DecideResultCodeSum();

						resultCell = new CellResult(i);
						nResultCodeCount = 0;
					}
					resultI = i;
					nResultCodeStart = r;
					lastResultCode = resultCode;
				}
				// Separations
				var separations = row["Separations"].ToString().Split(' ');
				s++;
				// Fill compound name
				var cellCompound = new CellCompound(i, resultCell);
				resultCell.CellCompoundList.Add(cellCompound);
				cellCompound.RowSpan = separations.Length;
				this[r, s++] = cellCompound;
				for (int j = 0; j < separations.Length; j++) {
					// Every separation row restarts at the separation column, which is column 2.
					s = _nHeaderColumn - 1;
					// Fill separation name
					var cellSeparation = new CellSeparation(i, j);
					this[r, s++] = cellSeparation;
					// Contents
					for (int k = 0; k < superDataSet.SuperCategory.Dilutions.Count; k++) {
						if (dilutions.Contains(superDataSet.SuperCategory.Dilutions[k])) {
							var cell = new CellDataCompound(cellCompound, j, k, i);
							if (cell != null) {
								cellCompound.DataCompoundCellList.Add(cell);
								this[r, s++] = cell;

								for (int l = 0; l < superDataSet.SuperCategory.Signals.Count; l++) {
									CellPeak cellData;
									// A signal past the end of the cell's Values still gets a
									// placeholder cell linked to its data compound, so every
									// signal column has a cell.
									if (cell.Values != null && l < cell.Values.Length) {
										cellData = new CellPeak(cell, j, k, i, l);
										cell.DataCellList.Add(cellData);
										cellCompound.PeakCellList.Add(cellData);
										this[r, s] = cellData;
									}
									else {
										var cellDataSignalMissing = new CellPeakWithoutSignal();
										cellDataSignalMissing.DataCompoundCell = cell;
										this[r, s] = cellDataSignalMissing;
									}
									s++;
								}
							}
						}
					}
					r++;
				}
				// Once all separation rows exist, the compound picks its peak. Its rows are then
				// added to the current result block.
				cellCompound.DecidePeak();
				nResultCodeCount += separations.Length;
			}
			// The loop closes a block only on a code change, so the last block is closed here.
			// This is skipped when there were no compounds.
			if (resultI > -1) {
				resultCell.RowSpan = nResultCodeCount;
				this[nResultCodeStart, 0] = resultCell;
				resultCell.DecideResultCodeSum();
			}

			// Header row 0 gets one data-file cell per present dilution, spanning that group's
			// ISTD and signal columns.
			r = 0;
			s = _nHeaderColumn;
			for (int k = 0; k < superDataSet.SuperCategory.Dilutions.Count; k++) {
				if (dilutions.Contains(superDataSet.SuperCategory.Dilutions[k])) {
					int columnSpan = 1 + superDataSet.SuperCategory.Signals.Count;
					var c = new CellDataFile(k);
					c.ColumnSpan = columnSpan;
					this[r, s] = c;
					s += columnSpan;
				}
			}
			r++;
			s = _nHeaderColumn;
			// Header row 1 gives each group a 30-wide ISTD column and then 163-wide signal
			// columns.
			for (int k = 0; k < superDataSet.SuperCategory.Dilutions.Count; k++) {
				if (dilutions.Contains(superDataSet.SuperCategory.Dilutions[k])) {
					var c = new CellIstd(k);
					Columns[s].Width = 30;
					this[r, s++] = c;
					for (int l = 0; l < superDataSet.SuperCategory.Signals.Count; l++) {
						c = new CellSignal(k, l);
						Columns[s].Width = 163;
						this[r, s++] = c;
					}
				}
			}
			r++;
		}

		/// <summary>
		/// Recalculates every result cell first. This happens even when there is no selected cell
		/// and the method returns an empty list. Otherwise it lists the codes of results above the
		/// specification limit whose comment is blank, with a null code listed as "".
		/// </summary>
		public List<string> GetResultCodesAboveLimitButWithoutComment() {
			for (int i = 0; i < this.RowsCount; i++) {
				var cellResult = this.GetCell(i, 0) as CellResult;
				// GetCell returns a spanned cell for every row it covers. Comparing its Row.Index
				// with i handles it once, at its top row.
				if (cellResult != null && cellResult.Row.Index == i) {
					cellResult.CalculateResult();
				}
			}

			var result = new List<string>();
			if (SuperDataSet.SuperSelection.Cell == null) {
				return result;
			}
			for (int i = 0; i < this.RowsCount; i++) {
				var cellResult = this.GetCell(i, 0) as CellResult;
				if (cellResult != null && cellResult.Row.Index == i) {
					if (cellResult.AboveSpecificationLimit && string.IsNullOrWhiteSpace(cellResult.Comment)) {
						result.Add(cellResult.ResultCode ?? "");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Clears dt and adds one row per result cell that has a matching LIMS row. With no
		/// selected cell, it returns before clearing, so dt keeps its old rows.
		/// </summary>
		public void ExportToLimsResults(DataTable dt) {
			if (SuperDataSet.SuperSelection.Cell == null) {
				return;
			}
			var sampleNumber = SuperDataSet.SuperSelection.GetSampleNumber();
			dt.Clear();
			for (int i = 0; i < this.RowsCount; i++) {
				var j = 0;
				var cellResult = this.GetCell(i, j) as CellResult;
				if (cellResult != null && cellResult.Row.Index == i) {
					// Find separation to determine M0/M1/M2
					var rtUnitList = new List<string>();
					string rtUnit = "M0";
					// Collects the distinct "M" plus last-character values from the separation
					// text of the auto-decided peaks of summed compounds. For example, separation
					// text ending in 2 gives "M2". The value is used only when exactly one
					// distinct value exists; none or mixed values leave "M0".
					foreach (var cellCompound in cellResult.CellCompoundList) {
						if (cellCompound.DoSum) {
							foreach (var cellDataCompound in cellCompound.DataCompoundCellList) {
								if (cellDataCompound.CompoundCell.AutoDecided != null) {
									var separation = cellDataCompound.CompoundCell.AutoDecided.DataCompoundCell.SeparationText;
									var separationNumber = "M" + separation.Substring(separation.Length - 1);
									if (!rtUnitList.Contains(separationNumber)) {
										rtUnitList.Add(separationNumber);
									}
								}
							}
						}
					}
					if (rtUnitList.Count == 1) {
						rtUnit = rtUnitList[0];
					}

					var sampleName = cellResult.CellCompoundList[0].DataCompoundCellList[0].SampleName;
					var reSampleName = new Regex(@"([\p{L}\p{N}]+)(.*)");
					var matchSampleName = reSampleName.Match(sampleName);
					var sampleNameNumber = matchSampleName.Groups[1].Value.Trim();
					var sampleNameRemainder = matchSampleName.Groups[2].Value.Trim();

					var methodCode = cellResult.GetMethodCode();
					// The inspection methods for the result's method code are joined into a quoted
					// list for the IN clause; methods P1 and P2 become 'P1','P2'. A LIMS row must
					// match the sample, contain the result code as a substring and use one of
					// those methods. Only the first match is used.
					var methodRows = SuperDataSet.inspectionMethodDataSet.Methods.Select("MethodCode='" + methodCode + "'");
					var methodsJoined = string.Join("','", methodRows.Select(r => ((InspectionMethodDataSet.MethodsRow)r).InspectionMethod).ToList());
					var limsRows = SuperDataSet.TableFromLims.Select("SampleNumber='" + sampleNumber + "' AND ResultCode LIKE '%" + cellResult.ResultCode + "%' AND InspMeth in ('" + methodsJoined + "')");
					if (limsRows.Length >= 1) {
						var inspChar = (string)limsRows[0]["InspChar"];
						var inspMeth = (string)limsRows[0]["InspMeth"];

						DataRow row = dt.NewRow();
						row["SAMPID"] = sampleNumber;
						row["INSPCHAR"] = inspChar;
						row["INSPMETH"] = inspMeth;
						row["SUBST"] = "";
						row["ATTRIBUT"] = cellResult.ResultSmallerPrefix;
						row["MBEWERTG"] = "";
						row["GRUPPE1"] = "";
						row["CODE1"] = "";
						row["MITTELWERT"] = cellResult.FormattedUnitScaledResult;
						row["PRUEFER"] = MainForm.DomainAndUsername.Split('\\')[1];
						row["QERGDATH"] = rtUnit;
						// A whitespace-only comment becomes empty. Semicolons in the comment are
						// written as commas.
						row["PRUEFBEMKT"] = string.IsNullOrWhiteSpace(cellResult.Comment) ? "" : cellResult.Comment.Replace(';', ',');
						row["SAMP_POS"] = "";
						row["MASCHINE"] = "";
						row["OVERWRITE"] = "";
						row["NO_SKIP"] = "";
						dt.Rows.Add(row);
					}
				}
			}
		}

		/// <summary>
		/// Adds one quick-bar row per compound, top to bottom, with the grid row kept in Tag. The
		/// amount is the result's overrule concentration when that is non-negative, otherwise the
		/// compound's own result. It is shown only when positive, in red if the result is above the
		/// limit. An overrule of -1 with a result of 3.2 shows 3.2. An overrule of 0 shows nothing.
		/// </summary>
		public void FillQuickCompoundBar(DataGridView dgv) {
			dgv.Rows.Clear();
			for (int i = 0; i < this.RowsCount; i++) {
				for (int j = 0; j < this.ColumnsCount; j++) {
					var cellCompound = this.GetCell(i, j) as CellCompound;
					if (cellCompound != null) {
						var row = dgv.Rows[dgv.Rows.Add()];
						row.Cells["QuickBarCompound"].Value = cellCompound.CompoundName;
						double amount = cellCompound.ResultCell.OverruleConcentration;
						if (amount < 0) {
							amount = cellCompound.Result;
						}
						if (amount > 0) {
							row.Cells["QuickBarAmount"].Value = amount;
							row.Cells["QuickBarAmount"].Style.ForeColor = cellCompound.ResultCell.AboveSpecificationLimit ? Color.Red : Color.Black;
						}
						row.Tag = i;
						// Jumps over the compound's remaining rows. The break leaves the column
						// scan, so the next grid row is checked.
						i += cellCompound.RowSpan - 1;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds a workbook with the sheets Files, Table, Summary, Calibration and Ions, opens it
		/// on Summary, and saves it to fileName.
		/// </summary>
		public void ExportToExcel(string fileName) {
			var workbook = new Workbook(Infragistics.Documents.Excel.WorkbookFormat.Excel2007);

			// Export table to excel
			var worksheet = workbook.Worksheets.Add("Files");
			worksheet.DefaultColumnWidth = 8000;
			int r = 0, s = 0;
			WorksheetCell cell = null;
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "File";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "Acquistion";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "AcqMethod";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "SampleName";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "SampleInfo";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "Comment";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "SampleNumber";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "Separation";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "CompoundSet";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "BatchCode";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "DilutionLevel";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "Dilution";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "ISTDDilution";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "SampleAmount";
			cell = worksheet.Rows[r].Cells[s++];
			cell.Value = "TotalSampleAmount";
			r++;
			var sampleNumber = SuperDataSet.SuperSelection.GetSampleNumber();
			// Writes one Files row per batch row whose DataFileName matches one of this sample's
			// super-batch rows. Apostrophes are doubled so the name works inside the quoted
			// filter.
			foreach (DataRow row in SuperDataSet.TableSuperBatch.Select("SampleNumber='" + sampleNumber + "'")) {
				var datafileName = (string)row["DataFileName"];
				foreach (DataRow batchRow in SuperDataSet.TableBatch.Select("DataFileName='" + datafileName.Replace("'", "''") + "'")) {
					s = 0;
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (string)batchRow["DataFileName"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.CellFormat.FormatString = "yyyy-mm-dd HH:mm:ss";
					cell.Value = (DateTime)batchRow["AcqDateTime"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (string)batchRow["AcqMethodFileName"];
					cell = worksheet.Rows[r].Cells[s++];
					if (!batchRow.IsNull("SampleName")) {
						cell.Value = (string)batchRow["SampleName"];
					}
					cell = worksheet.Rows[r].Cells[s++];
					if (!batchRow.IsNull("SampleInformation")) {
						cell.Value = (string)batchRow["SampleInformation"];
					}
					cell = worksheet.Rows[r].Cells[s++];
					if (!batchRow.IsNull("Comment")) {
						cell.Value = (string)batchRow["Comment"];
					}
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (string)row["SampleNumber"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (string)row["Separation"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (string)row["CompoundSet"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (string)row["BatchCode"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = (int)row["Dilution"];
					cell = worksheet.Rows[r].Cells[s++];
					// A missing dilution or ISTD dilution becomes 1.0. A missing sample amount or
					// total becomes 0.0.
					cell.Value = batchRow.IsNull("Dilution") ? 1.0 : (Double)batchRow["Dilution"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = batchRow.IsNull("ISTDDilution") ? 1.0 : (Double)batchRow["ISTDDilution"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = batchRow.IsNull("SampleAmount") ? 0.0 : (Double)batchRow["SampleAmount"];
					cell = worksheet.Rows[r].Cells[s++];
					cell.Value = batchRow.IsNull("TotalSampleAmount") ? 0.0 : (Double)batchRow["TotalSampleAmount"];
					r++;
				}
			}

			// Export data grid to Excel
			{
				// The Table sheet copies the grid column by column. shift counts the extra sheet
				// columns inserted so far: 2 after a result column (value and code) and 1 after a
				// compound column (value). Tracing it, grid column 0 lands in sheet column 0,
				// column 1 in sheet column 3 and column 2 in sheet column 5.
				var worksheetTable = workbook.Worksheets.Add("Table");
				int row = 0, col = 0, shift = 0;
				for (int c = 0; c < this.ColumnsCount; c++) {
					CellRoot gridCell = null;
					for (int k = 0; k < this.RowsCount; k++) {
						gridCell = (CellRoot)this.GetCell(k, c);
						// Only the top-left position of a spanned grid cell is written, so each
						// cell is exported once.
						if (gridCell.Row.Index == k && gridCell.Column.Index == c) {
    						row = k;
    						col = c + shift;
    						var shift2 = 0;
    						var worksheetCell = worksheetTable.Rows[row].Cells[col];
    						worksheetCell.CellFormat.RightBorderStyle = worksheetCell.CellFormat.TopBorderStyle = worksheetCell.CellFormat.LeftBorderStyle = worksheetCell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Default;
    						worksheetCell.CellFormat.VerticalAlignment = Infragistics.Documents.Excel.VerticalCellAlignment.Center;
    						// A data-compound cell shows the ISTD short name, or the full ISTD
    						// name when no short name exists, joined to the user annotation with "
    						// / ". When one part is empty, only the other is shown.
    						if (gridCell is CellDataCompound) {
    							var text = ((CellDataCompound)gridCell).IstdShortName;
    							if (string.IsNullOrEmpty(text)) {
    								text = ((CellDataCompound)gridCell).IstdCompoundName;
    							}
    							var text2 = ((CellDataCompound)gridCell).UserAnnotation;
    							if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2)) {
    								worksheetCell.Value = text + text2;
    							}
    							else {
    								worksheetCell.Value = text + " / " + text2;
    							}
    						}
    						else if (gridCell is CellHResult) {
    							worksheetCell.Value = sampleNumber;
    						}
    						else {
    							worksheetCell.Value = gridCell.Value;
    						}
    						// Header cells are widened by shift2 so they also cover the inserted
    						// value columns. The result header gains 2 columns, and the dilution
    						// and signal headers gain 1.
    						if (gridCell is CellHDilution || gridCell is CellHSignal) {
    							shift2 = 1;
    						}
    						if (gridCell is CellHResult) {
    							shift2 = 2;
    						}
    						if (gridCell.RowSpan > 0 || gridCell.ColumnSpan > 0 || shift2 > 0) {
    							worksheetTable.MergedCellsRegions.Add(row, col, row + gridCell.RowSpan - 1, col + gridCell.ColumnSpan - 1 + shift2);
    						}
    						// Peak fill colours are checked in order: light blue for auto-decided,
    						// pink for a negative state, light green for passed. Only the first
    						// match applies.
    						if (gridCell is CellPeak cellD) {
    							worksheetCell.CellFormat.FormatString = "0.0";
    							if (cellD.AutoDecided) {
    								worksheetCell.CellFormat.Fill = CellFill.CreateSolidFill(Color.LightBlue);
    							}
    							else if ((sbyte)cellD.State < 0) {
    								worksheetCell.CellFormat.Fill = CellFill.CreateSolidFill(Color.Pink);
    							}
    							else if (cellD.Passed) {
    								worksheetCell.CellFormat.Fill = CellFill.CreateSolidFill(Color.LightGreen);
    							}
    						}
    						// Result and compound cells get a value column next to them, merged
    						// over the same rows. Result cells also get a code column after it.
    						if (gridCell is CellResult || gridCell is CellCompound) {
    							var worksheetCell2 = worksheetTable.Rows[row].Cells[col + 1];
    							worksheetCell2.CellFormat.RightBorderStyle = worksheetCell2.CellFormat.TopBorderStyle = worksheetCell2.CellFormat.LeftBorderStyle = worksheetCell2.CellFormat.BottomBorderStyle = CellBorderLineStyle.Default;
    							worksheetCell2.CellFormat.VerticalAlignment = VerticalCellAlignment.Center;
    							worksheetCell2.CellFormat.FormatString = "0.0";
    							if (gridCell.RowSpan > 0 || gridCell.ColumnSpan > 0) {
    								worksheetTable.MergedCellsRegions.Add(row, col + 1, row + gridCell.RowSpan - 1, col + 1 + gridCell.ColumnSpan - 1);
    							}
    							if (gridCell is CellResult) {
    								worksheetCell2.CellFormat.Alignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Right;
    								// The result value is written as text. An empty prefix and a
    								// result of 2.46 give "2.5".
    								worksheetCell2.Value = string.Format("{0}{1:0.0}", ((CellResult)gridCell).ResultSmallerPrefix, (gridCell as CellResult).Result);
    							}
    							else if (gridCell is CellCompound) {
    								worksheetCell2.Value = (gridCell as CellCompound).Result;
    							}
    						}
    						if (gridCell is CellResult) {
    							var worksheetCell3 = worksheetTable.Rows[row].Cells[col + 2];
    							worksheetCell3.CellFormat.RightBorderStyle = worksheetCell3.CellFormat.TopBorderStyle = worksheetCell3.CellFormat.LeftBorderStyle = worksheetCell3.CellFormat.BottomBorderStyle = CellBorderLineStyle.Default;
    							worksheetCell3.CellFormat.VerticalAlignment = VerticalCellAlignment.Center;
    							worksheetCell3.CellFormat.FormatString = "0.0";
    							if (gridCell.RowSpan > 0 || gridCell.ColumnSpan > 0) {
    								worksheetTable.MergedCellsRegions.Add(row, col + 2, row + gridCell.RowSpan - 1, col + 2 + gridCell.ColumnSpan - 1);
    							}
    							var cellR = (CellResult)gridCell;
    							worksheetCell3.CellFormat.Alignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Left;
    							worksheetCell3.Value = cellR.ResultCode;
    						}
    					}
    				}
    				// The shift is decided from the cell left by the last row of this column, and
    				// it applies to the following columns.
    				if (gridCell is CellCompound) {
    					shift++;
    				}
    				if (gridCell is CellResult) {
    					shift += 2;
    				}
				}

				// Export actual compound amounts to Excel
				var worksheetSummary = workbook.Worksheets.Add("Summary");
				{
					int nRow = 0, nCol = 0;
					worksheetSummary.Rows[nRow].Cells[nCol++].Value = "Sample";
					worksheetSummary.Rows[nRow].Cells[nCol++].Value = "Subst";
					worksheetSummary.Rows[nRow].Cells[nCol++].Value = "Result";
					worksheetSummary.Rows[nRow].Cells[nCol++].Value = "Mass";
					worksheetSummary.Rows[nRow].Cells[nCol++].Value = "Comment";
					nRow++;
					// The Summary sheet gets one row per result cell: sample, result code,
					// prefixed result text, peak labels and comment.
					for (int k = 0; k < this.RowsCount; k++) {
						nCol = 0;
						int iCol = 0;
						var cellR = this.GetCell(k, iCol) as CellResult;
						if (cellR != null && cellR.Row.Index == k) {
							worksheetSummary.Rows[nRow].Cells[nCol++].Value = sampleNumber;
							worksheetSummary.Rows[nRow].Cells[nCol++].Value = cellR.ResultCode;
							var cellm = worksheetSummary.Rows[nRow].Cells[nCol++];
							cellm.CellFormat.FormatString = "0.0";
							cellm.CellFormat.Alignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Right;

							cellm.Value = string.Format("{0}{1:0.0}", cellR.ResultSmallerPrefix, cellR.Result);
							var accepted = "";
							var peakLabel = "";
							// The peak labels are the transitions of each compound's auto-decided
							// peak, separated by spaces. A compound with no auto-decided peak adds
							// nothing.
							foreach (var cellCompound in cellR.CellCompoundList) {
								var peak = cellCompound.AutoDecided;
								if (peak != null) {
									accepted += (string.IsNullOrWhiteSpace(accepted) ? "" : " ") + peak.DataCompoundCell.SignalName[peak.Signal].ToString();
									peakLabel += (string.IsNullOrWhiteSpace(peakLabel) ? "" : " ") + peak.DataCompoundCell.Transition[peak.Signal];
								}
							}
							worksheetSummary.Rows[nRow].Cells[nCol++].Value = peakLabel;
							worksheetSummary.Rows[nRow].Cells[nCol++].Value = cellR.Comment;
							nRow++;
						}
					}
				}
				// The workbook opens on the Summary sheet.
				workbook.WindowOptions.SelectedWorksheet = worksheetSummary;

				// Export calibration levels to Excel
				var worksheetCalibration = workbook.Worksheets.Add("Calibration");
				{
					int nRow = 0, nCol = 0;
					WorksheetCell cell2 = null;

					// Headers
					nCol = 2;
					cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
					cell2.Value = "Level >>";
					nCol = 0;
					cell2 = worksheetCalibration.Rows[nRow + 1].Cells[nCol++];
					cell2.Value = "Method";
					cell2 = worksheetCalibration.Rows[nRow + 1].Cells[nCol++];
					cell2.Value = "Compound";
					cell2 = worksheetCalibration.Rows[nRow + 1].Cells[nCol++];
					cell2.Value = "ISTD";
					var batchRows = this.SuperDataSet.TableSuperBatch.Select("SampleNumber='" + sampleNumber + "'", "Separation,CompoundSet");
					// Batch rows are grouped by separation and compound set. The first data file
					// of each group stands for the whole group.
					var separationCompounds = batchRows.GroupBy(superBatchRow => string.Join("|", superBatchRow["Separation"], superBatchRow["CompoundSet"]));
					// Level names are distinct across the whole calibration table and sorted. The
					// headers and every compound row use the same sequence, so the columns line
					// up.
					var levels = this.SuperDataSet.TableCalibration.Select("", "LevelName").Select(calibrationRow => (string)calibrationRow["LevelName"]).Distinct().OrderBy(c => c);
					nCol = 3;
					foreach (var level in levels) {
						cell2 = worksheetCalibration.Rows[nRow].Cells[nCol];
						cell2.Value = level;
						cell2 = worksheetCalibration.Rows[nRow + 1].Cells[nCol++];
						cell2.Value = "Conc";
						cell2 = worksheetCalibration.Rows[nRow + 1].Cells[nCol++];
						cell2.Value = "Ion";
						cell2 = worksheetCalibration.Rows[nRow + 1].Cells[nCol++];
						cell2.Value = "Area";
					}
					nRow += 2;

					// Levels
					foreach (var separationCompound in separationCompounds) {
						var aBatchRow = separationCompound.First();
						var DataFileName = aBatchRow["DataFileName"];
						var batchRow = this.SuperDataSet.TableBatch.Select(string.Format("DataFileName='{0}'", ((string)DataFileName).Replace("'", "''"))).FirstOrDefault();
						// A data file without a batch row has no compounds to list.
						if (batchRow == null)
							continue;
						// The batch row's sample and batch IDs form the key for finding the ISTD
						// row, falling back to -1.
						var sampleID = (Int16?)(batchRow?["SampleID"] ?? -1);
						var batchID = (Int16?)(batchRow?["BatchID"] ?? -1);

						// Rows with a null ISTDCompoundID sort first, because false orders before
						// true. The rest follow by compound name.
						var targetCompoundRows = batchRow.GetChildRows("FK_Batch_TargetCompound").OrderBy(c => !c.IsNull("ISTDCompoundID")).ThenBy(c => (string)c["CompoundName"]);
						foreach (var targetCompoundRow in targetCompoundRows) {
							nCol = 0;
							cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
							cell2.Value = string.Format("{0}-{1}", aBatchRow["Separation"], aBatchRow["CompoundSet"]);
							var compoundName = (string)targetCompoundRow["CompoundName"];
							cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
							cell2.Value = compoundName;
							var compoundID = (Int16)targetCompoundRow["CompoundID"];

							cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
							if (!targetCompoundRow.IsNull("ISTDCompoundID")) {
								var istdID = (Int16)targetCompoundRow["ISTDCompoundID"];
								// The ISTD row is found by its composite key of batch, sample and
								// compound ID. Its short name is written only when that row
								// exists.
								var istdCompoundRow = this.SuperDataSet.TableTargetCompound.Rows.Find(new object[] { batchID, sampleID, istdID });
								if (istdCompoundRow != null) {
									cell2.Value = CellDataCompound.GetIstdShortName((string)istdCompoundRow["CompoundName"]);
								}
							}

							var levelRows = targetCompoundRow.GetChildRows("FK_TargetCompound_Calibration").OrderBy(c => (string)c["LevelName"]);
							foreach (var levelName in levels) {
								var levelRow = levelRows.FirstOrDefault(lv => string.Equals((string)lv["LevelName"], levelName));
								// A missing or disabled level still moves the cursor three
								// columns, so later levels stay under their own headers.
								if (levelRow == null || !(bool)levelRow["LevelEnable"]) {
									nCol += 3;
								}
								else {
									cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
									cell2.Value = levelRow.IsNull("LevelConcentration") ? double.NaN : (double)levelRow["LevelConcentration"];
									cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
									cell2.Value = targetCompoundRow["MZ"];
									cell2 = worksheetCalibration.Rows[nRow].Cells[nCol++];
									cell2.Value = levelRow.IsNull("LevelResponse") ? double.NaN : (double)levelRow["LevelResponse"];
								}
							}
							nRow++;
						}
					}
				}

				// Export internal standard and compound ions to Excel
				var worksheetIons = workbook.Worksheets.Add("Ions");
				{
					// The Ions sheet has a sample header and column titles. Then come one row per
					// ISTD name for each of this sample's batch rows that holds that ISTD. Last
					// comes one row per grid compound, describing its auto-decided peak.
					int nRow = 0, nCol = 0;
					WorksheetCell cell2 = null;

					// Headers
					nCol = 0;
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "Sample";
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = sampleNumber;
					nRow++;

					nCol = 0;
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "Compound";
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "ISTD";
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "MZ";
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "Column";
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "SIM";
					cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
					cell2.Value = "Area";
					nRow++;
					var batchRows = this.SuperDataSet.TableSuperBatch.Select("SampleNumber='" + sampleNumber + "'", "Separation,CompoundSet");
					// ISTD names are collected across every batch in the table, then made distinct
					// and sorted.
					var istdRows = this.SuperDataSet.TableTargetCompound.Select("CompoundType='ISTD'", "CompoundName");
					foreach (var istdName in istdRows.Select(compoundRow => (string)compoundRow["CompoundName"]).Distinct().OrderBy(c => c)) {
						foreach (var batchRow in batchRows) {
							var DataFileName = (string)batchRow["DataFileName"];
							var batchRow2 = this.SuperDataSet.TableBatch.Rows.Cast<QuantitationDataSet.BatchRow>().FirstOrDefault(batch => batch.DataFileName == DataFileName);
							var sampleID = (Int16?)(batchRow2?["SampleID"] ?? -1);
							var batchID = (Int16?)(batchRow2?["BatchID"] ?? -1);

							var targetCompoundRow = this.SuperDataSet.TableTargetCompound.Rows.Cast<QuantitationDataSet.TargetCompoundRow>().FirstOrDefault(tc => tc.BatchID == batchID && tc.SampleID == sampleID && tc.CompoundName == istdName);
							// An internal standard of another sample's batch has no row here.
							if (targetCompoundRow == null)
								continue;
							var targetCompoundID = (Int16?)(targetCompoundRow?["CompoundID"] ?? -1);
							var signal = (Int16)0;
							// The peak is looked up by batch, sample, compound ID and signal 0.
							// When none is found, the Area cell stays empty.
							var peakRow = this.SuperDataSet.TablePeak.Rows.Find(new object[] { batchID, sampleID, targetCompoundID, signal });

							nCol = 0;
							cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
							cell2.Value = istdName;
							cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
							cell2.Value = (double)targetCompoundRow["IstdConcentration"];
							cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
							cell2.Value = (double)targetCompoundRow["MZ"];
							cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
							cell2.Value = batchRow["Separation"];
							cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
							cell2.Value = batchRow["CompoundSet"];
							cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
							cell2.CellFormat.FormatString = "0";
							if (peakRow != null) {
								cell2.Value = (double)peakRow["TargetResponse"];
							}
							nRow++;
						}
					}

					// Walks grid column 1 from the first data row, jumping by each compound's row
					// span, and collects each compound once.
					var cellCompounds = new List<CellCompound>();
					var gridRow = 2;
					while (gridRow < this.RowsCount) {
						var cellCompound = this.GetCell(gridRow, 1) as CellCompound;
						if (cellCompound != null && !cellCompounds.Contains(cellCompound)) {
							cellCompounds.Add(cellCompound);
						}
						gridRow += cellCompound == null ? 1 : cellCompound.RowSpan;
					}
					foreach (var cellCompound in cellCompounds) {
						var autoDecided = cellCompound.AutoDecided;
						nCol = 0;
						cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
						cell2.Value = cellCompound.CompoundName;
						cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
						// Each column stays blank when the compound has no auto-decided peak, or
						// when that peak lacks the row or cell the value comes from.
						if (autoDecided != null) {
							cell2.Value = CellDataCompound.GetIstdShortName(autoDecided.DataCompoundCell.IstdCompoundName);
						}
						cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
						if (autoDecided?.TargetCompoundRow != null) {
							cell2.Value = (double)autoDecided.TargetCompoundRow["MZ"];
						}
						cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
						if (autoDecided?.DataCompoundCell != null) {
							cell2.Value = autoDecided.DataCompoundCell.SeparationText;
						}
						cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
						if (autoDecided?.DataCompoundCell != null) {
							cell2.Value = autoDecided.DataCompoundCell.CompoundSetText;
						}
						cell2 = worksheetIons.Rows[nRow].Cells[nCol++];
						cell2.CellFormat.FormatString = "0";
						if (autoDecided?.PeakRow != null) {
							cell2.Value = (double)autoDecided.PeakRow["TargetResponse"];
						}
						nRow++;
					}
				}

				// Save the final version
				var saveMethod = typeof(Workbook).GetMethods().FirstOrDefault(m => m.Name == "Save");
				if (saveMethod != null) {
					saveMethod.Invoke(workbook, saveMethod.GetParameters().Length == 1 ? new object[] { fileName } : new object[] { fileName, null });
				}
			}
		}

		/// <summary>
		/// Sets the comment on every result cell in the selection, then repaints.
		/// </summary>
		public void SetResultComment(string comment) {
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellResult = this.GetCell(position) as CellResult;
				if (cellResult != null) {
					cellResult.Comment = comment;
				}
			}
			this.Invalidate();
		}

		/// <summary>
		/// Returns the overrule concentration of the first result cell in the selection, or 0.0
		/// when the selection has none.
		/// </summary>
		public double GetOverruleConcentration() {
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellResult = this.GetCell(position) as CellResult;
				if (cellResult != null) {
					return cellResult.OverruleConcentration;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Writes the overrule concentration to every selected result cell, then repaints.
		/// </summary>
		public void SetOverruleConcentration(double value) {
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellResult = this.GetCell(position) as CellResult;
				if (cellResult != null) {
					cellResult.OverruleConcentration = value;
				}
			}
			this.Invalidate();
		}

		/// <summary>
		/// Each selected peak passes the state to its compound. Then the sums of the results
		/// involved are decided again.
		/// </summary>
		public void SetCompoundStateSelection(CellCompoundSumState state) {
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellPeak = this.GetCell(position) as CellPeak;
				if (cellPeak != null) {
					cellPeak.DataCompoundCell.CompoundCell.State = state;
				}
			}
			DecideResultCodeSumOnSelectedCells();
			this.Invalidate();
		}

		/// <summary>
		/// Only peak cells in the selection change. Label cells in the same selection are ignored.
		/// </summary>
		public void SetStateSelectedPeaks(CellPeakState state) {
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellPeak = this.GetCell(position) as CellPeak;
				if (cellPeak != null) {
					cellPeak.State = state;
				}
			}
			DecideResultCodeSumOnSelectedCells();
			this.Invalidate();
		}

		/// <summary>
		/// Every selected peak makes its whole compound apply the state, so a compound hit by
		/// several peaks receives it several times.
		/// </summary>
		public void SetStateAllPeaksInSelectedCompounds(CellPeakState state) {
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellPeak = this.GetCell(position) as CellPeak;
				if (cellPeak != null) {
					cellPeak.DataCompoundCell.CompoundCell.SetStateSelection(state);
				}
			}
			DecideResultCodeSumOnSelectedCells();
			this.Invalidate();
		}

		/// <summary>
		/// Rejects every peak of the touched compounds first, then accepts the selected ones. In
		/// the reverse order the rejection would overwrite the acceptance. Each step re-decides the
		/// sums and repaints.
		/// </summary>
		public void AcceptExclusiveSelection() {
			SetStateAllPeaksInSelectedCompounds(CellPeakState.Rejected);
			SetStateSelectedPeaks(CellPeakState.Accepted);
		}

		/// <summary>
		/// A HashSet gathers the distinct result cells behind the selected peaks, so each sum is
		/// decided once. The quick-jump bar is refreshed afterwards. A selection without peak cells
		/// re-decides nothing.
		/// </summary>
		private void DecideResultCodeSumOnSelectedCells() {
			var resultCells = new HashSet<CellResult>();
			foreach (SourceGrid.Position position in Selection.GetSelectionRegion().GetCellsPositions()) {
				var cellPeak = this.GetCell(position) as CellPeak;
				if (cellPeak != null) {
					resultCells.Add(cellPeak.DataCompoundCell.CompoundCell.ResultCell);
				}
			}
			foreach (var resultCell in resultCells) {
				resultCell.DecideResultCodeSum();
			}
			MainForm.Mainform.UpdateQuickJumpBar();
		}
	}
}
