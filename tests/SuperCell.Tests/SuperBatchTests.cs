/*
 * Drives the super-batch main window end to end through its public members and its Review menu,
 * then checks the grid cells, results, quick bar and the static SuperDataSet tables. Each test
 * writes the batches with TestBatches under its own folder and opens a new super batch over them.
 * Dispose clears the Modified flag and deletes the folder. Reopen saves, disposes and starts a
 * fresh window on the saved file, so the checks after it cover what survives saving and opening.
 * Input boxes and message boxes are answered or closed by Windows Forms timers started before the
 * call that shows them, because those ticks run inside the modal loop.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanraren.Utils;
using SourceGrid;
using Xunit;

// The main window, the super batch and its selection are statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SuperCell.Tests
{
	/// <summary>
	/// The test batches' grid of sample 1001: row 2 Anthracene (result ANT), rows 3-5 BbF (1),
	/// BbkF (1,2) and BkF (2) (result BF); column 3 the undiluted data, 4-6 its target and
	/// qualifiers, 7 the tenfold diluted data, 8-10 its signals. Set SUPERBATCH to a folder to keep
	/// the batches and super batches there.
	/// </summary>
	public class SuperBatchTests : IDisposable
	{
		static readonly string Keep = Environment.GetEnvironmentVariable("SUPERBATCH");
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own folder unless
		/// SUPERBATCH names a shared one.
		/// </summary>
		readonly string _root = Keep ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		MainForm _form;

		public void Dispose()
		{
			// The flag is static and would otherwise carry a modified state into the next test's
			// window.
			SuperDataSet.Modified = false;
			_form?.Dispose();
			if (Keep == null)
				Directory.Delete(_root, true);
		}

		// A main window with a new super batch of the test batches, showing sample 1001.
		void Open()
		{
			_form = new MainForm(new string[0]);
			// The super batch is created before any batch is added, so its file name is known when
			// AddBatches fills the tables.
			_form.NewSuperBatch(Path.Combine(_root, "super.zip"));
			_form.AddBatches(TestBatches.Write(_root));
		}

		void Reopen(string file)
		{
			// Saving comes first because disposing the window drops the unsaved state; the new
			// window opens the file given as its argument.
			_form.SaveSuperBatch(file);
			_form.Dispose();
			_form = new MainForm(new[] { file });
		}

		SuperGrid Grid => _form.SuperGrid;
		CellResult Result(int row) => (CellResult)Grid[row, 0];
		CellCompound Compound(int row) => (CellCompound)Grid[row, 1];
		static SuperDataSet Set => SuperDataSet.superDataSet;

		// Focuses the cell (a row in the grid's row selection) and clicks the Review menu's item.
		void Review(int row, int column, string item)
		{
			Grid.Selection.Focus(new Position(row, column), true);
			// Single throws unless exactly one menu item has that text.
			_form.reviewToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
		}

		// Answers the input box that opens next, from a timer started before it.
		static void Answer(string text)
		{
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				// Each tick looks for the newest open form with an accept button, which is the
				// input box; until it appears the timer keeps ticking every 100 ms.
				var box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.AcceptButton != null);
				if (box != null)
				{
					// The timer is disposed before the click, so an answer is typed at most once.
					timer.Dispose();
					box.Controls.OfType<TextBox>().Single().Text = text;
					box.AcceptButton.PerformClick();
				}
			};
			timer.Start();
		}

		[Fact]
		public void NewAddSaveOpenKeepsBatchesAttributesAndAuditTrail()
		{
			Open();
			Assert.Equal("Modified", _form.sslModified.Text);
			// Sample numbers, separations and dilutions are gathered from both batches; 1 and 10
			// come from the undiluted and the "_10" data files.
			Assert.Equal(new[] { "1001", "1002" }, Set.SuperCategory.SampleNumbers);
			Assert.Equal(new[] { "QC3", "QC4" }, Set.SuperCategory.Separations);
			Assert.Equal(new[] { 1, 10 }, Set.SuperCategory.Dilutions);
			_form.SaveSuperBatch(Path.Combine(_root, "super.zip"));
			Assert.Equal("Saved", _form.sslModified.Text);
			Review(2, 4, "Accept");
			Assert.Equal("Modified", _form.sslModified.Text);
			// The audit trail is captured before reopening, so the check below can compare it row
			// by row with the reloaded one.
			var audit = Set.TableAuditTrail.Rows.Cast<DataRow>().Select(r => r["Action"] + ": " + r["Comment"]).ToArray();

			Reopen(Path.Combine(_root, "reviewed.zip"));
			Assert.Equal("Saved", _form.sslModified.Text);
			Assert.Equal("1001", SuperDataSet.SuperSelection.GetSampleNumber());
			Assert.Equal(new[] { Path.Combine("QC3_SS1", "QuantResults", "QC3_SS1.batch.bin"), Path.Combine("QC4_SS1", "QuantResults", "QC4_SS1.batch.bin") },
				Set.TableSuperBatchInfo.Rows.Cast<DataRow>().Select(r => r["RelativePath"]));
			// Five data files: QC3 has 1001, 1001_10 and 1002, and QC4 has 1001 and 1002.
			Assert.Equal(5, Set.TableSuperBatch.Rows.Count);
			// Each data file has an ISTD and two targets, so 5 × 3 = 15 rows.
			Assert.Equal(15, Set.TableTargetCompound.Rows.Count);
			Assert.Equal(6, Set.TablePeakAttributes.Select("State=1").Length);
			Assert.Equal(audit, Set.TableAuditTrail.Rows.Cast<DataRow>().Take(audit.Length).Select(r => r["Action"] + ": " + r["Comment"]));
			Assert.Equal(new[] { "SuperDataSet: Upgraded to version: 2", "SuperDataSet: Upgraded to version: 5" }, audit.Where(a => a.Contains("Upgraded")));
			Assert.Equal(5, Set.DataSet.ExtendedProperties["VersionNumber"]);
			Assert.Equal(CellPeakState.Accepted, ((CellPeak)Grid[2, 8]).State);
			// The Accept given before saving still decides the compound after reopening, in place
			// of the diluted peak.
			Assert.Same(Grid[2, 4], Compound(2).AutoDecided);
		}

		[Fact]
		public void GridOfASampleHasResultCompoundDataAndPeakCells()
		{
			Open();
			// Two rows come before the four compound rows, and each data file adds four columns
			// after the result, compound and separation columns.
			Assert.Equal((6, 11), (Grid.RowsCount, Grid.ColumnsCount));
			Assert.Equal(new[] { "ANT", "BF" }, new[] { Result(2).ResultCode, Result(3).ResultCode });
			Assert.Equal(3, Result(3).RowSpan);
			Assert.Equal(new[] { "Anthracene", "BbF (1)", "BbkF (1,2)", "BkF (2)" }, Enumerable.Range(2, 4).Select(r => Compound(r).CompoundName));
			Assert.Equal(new object[] { "QC3", "QC4", "QC3", "QC4" }, Enumerable.Range(2, 4).Select(r => Grid[r, 2].Value));
			var data = (CellDataCompound)Grid[2, 7];
			Assert.Equal(("QC3_SS1_1001_10.D", "D", 10.0), (data.DataFileName, data.IstdShortName, data.Dilution));
			// Concentration of the target and by each qualifier's ratio, times the dilution.
			Assert.Equal(new[] { 8, 12.8, 8.8, 12, 12.48, 12.6 }, new[] { 4, 5, 6, 8, 9, 10 }.Select(c => Math.Round((double)Grid[2, c].Value, 6)));
			// The undiluted ratios 80 and 22 fail against 50 and 20, while 52 and 21 pass, so the
			// diluted peak becomes the decided one.
			Assert.Equal(new[] { false, true }, new[] { 4, 8 }.Select(c => ((CellPeak)Grid[2, c]).Passed));
			Assert.Same(Grid[2, 8], Compound(2).AutoDecided);
			// BbF of QC4 has no qualifiers and no diluted file, so its row has only the target
			// value 2 and cells without a signal.
			Assert.Equal(2.0, Grid[3, 4].Value);
			Assert.IsType<CellPeakWithoutSignal>(Grid[3, 5]);
			Assert.IsType<CellPeakWithoutSignal>(Grid[3, 8]);
			Assert.Equal(("", 12.0), (Result(2).ResultSmallerPrefix, Math.Round(Result(2).Result, 6)));
			// BF = BbF 2 + BkF 4; BbkF (7) is the row left out of the sum.
			Assert.Equal(6.0, Result(3).Result, 6);
			Assert.Equal(new[] { true, false, true }, new[] { 3, 4, 5 }.Select(r => Compound(r).DoSum));
			var bar = _form.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>();
			Assert.Equal(new object[] { "Anthracene", 12.0, "BbF (1)", 2.0, "BbkF (1,2)", 7.0, "BkF (2)", 4.0 },
				bar.SelectMany(r => new[] { r.Cells[0].Value, Math.Round((double)r.Cells[1].Value, 6) }));
			// Each quick-bar row's Tag is the grid row of its compound.
			Assert.Equal(new object[] { 2, 3, 4, 5 }, bar.Select(r => r.Tag));

			_form.ShowSample("1002");
			// Sample 1002 has no tenfold data file, so only one group of four data columns remains
			// (7 columns).
			Assert.Equal((6, 7), (Grid.RowsCount, Grid.ColumnsCount));
			Assert.Equal(1.0 + 1.5, Result(3).Result, 6);
		}

		// Anthracene's first qualifier in 1001 (column 5): response 6.4 relative to the ISTD, read off the
		// target's curve in any culture; a target with a response but no concentration is infinite.
		[Fact]
		public void CurveFormulasGiveQualifierConcentrations()
		{
			Open();
			var thread = System.Threading.Thread.CurrentThread;
			var culture = thread.CurrentCulture;
			// A culture with a comma decimal separator checks that the formula text is still read
			// with a point.
			thread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try { _form.ShowSample("1001"); }
			finally { thread.CurrentCulture = culture; }
			Assert.Equal(12.8, (double)Grid[2, 5].Value, 6);

			// The qualifier response is 4·80/50 = 6.4; 6.4 = 0.5x² gives x = √12.8, and 6.4 = 4.4
			// + 2·ln x gives x = e.
			foreach (var (fit, formula, conc) in new[] { ("fitQuadratic", "y = 0.5 * x ^ 2", Math.Sqrt(12.8)), ("fitFirstOrderLog", "y = 4.4 + 2 * log x", Math.E) })
			{
				// Every Anthracene target row gets the fit, one per data file that has the
				// compound.
				foreach (var row in Set.TableTargetCompound.Select("CompoundName='Anthracene'"))
					(row["CurveFit"], row["CurveFitFormula"]) = (fit, formula);
				_form.ShowSample("1001");
				Assert.Equal(conc, (double)Grid[2, 5].Value, 6);
			}

			((CellPeak)Grid[3, 4]).DataCompoundCell.PeakRow["CalculatedConcentration"] = DBNull.Value;
			_form.ShowSample("1001");
			Assert.Equal("∞", Grid[3, 4].Value);
		}

		// Sample 1003's data file has an apostrophe, Blank's name does not parse (a message says so), and
		// Anthracene loses its group: it is counted under the empty result code.
		[Fact]
		public void UnusualNamesAndGroupsAreCountedAndShown()
		{
			Open();
			foreach (var row in Set.TableTargetCompound.Select("CompoundName='Anthracene'"))
				row["CompoundGroup"] = DBNull.Value;
			using (var timer = new Timer { Interval = 50 })
			{
				// Adding the batch shows a modal message about the name "Blank"; this tick closes
				// it so AddBatches can return.
				timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)?.Close();
				timer.Start();
				_form.AddBatches(new[] { TestBatches.Write(_root, "QC5_SS1", new TestBatches.Peak("Blank", "BbF (1)", 1), new TestBatches.Peak("QC5_SS1_1003'a", "BbF (1)", 2)) });
			}
			Assert.Equal(new[] { "1001", "1002", "1003" }, Set.SuperCategory.SampleNumbers);
			// Compounds are keyed by result code and name; Anthracene without a group is found
			// under the empty code.
			var anthracene = Set.TableSuperCompound.Rows.Find(new[] { "", "Anthracene" });
			// Count 3 is Anthracene's three peaks, in 1001, 1001_10 and 1002, all in QC3.
			Assert.Equal((3, "1001 1002", "QC3"), ((int)anthracene["Count"], anthracene["SampleNumbers"], anthracene["Separations"]));
			Assert.Equal("1001 1002 1003", Set.TableSuperCompound.Rows.Find(new[] { "BF", "BbF (1)" })["SampleNumbers"]);

			_form.ShowSample("1003");
			var cells = Enumerable.Range(0, Grid.RowsCount).SelectMany(r => Enumerable.Range(0, Grid.ColumnsCount).Select(c => Grid[r, c]));
			Assert.Equal(2.0, cells.OfType<CellPeak>().Single(p => p.DataCompoundCell.DataFileName == "QC5_SS1_1003'a.D").Value);
		}

		[Fact]
		public void AcceptingAndRejectingPeaksChangesDecidedPeakAndResult()
		{
			Open();
			// Accepting the failed undiluted peak makes it the decided one, so the result becomes
			// 8 instead of 12.
			Review(2, 4, "Accept");
			Assert.Equal(CellPeakState.Accepted, ((CellPeak)Grid[2, 4]).State);
			Assert.Same(Grid[2, 4], Compound(2).AutoDecided);
			Assert.Equal(8.0, Result(2).Result, 6);
			Review(2, 8, "Reject all peaks of the compound");
			Assert.Null(Compound(2).AutoDecided);
			// Nothing decided reports the limit of quantitation as "<".
			Assert.Equal(("<", 0.5), (Result(2).ResultSmallerPrefix, Result(2).Result));
			Review(2, 8, "Default");
			Assert.Same(Grid[2, 8], Compound(2).AutoDecided);
			Assert.Equal(("", 12.0), (Result(2).ResultSmallerPrefix, Math.Round(Result(2).Result, 6)));
			Review(2, 8, "Accept exclusively");
			Assert.Equal(CellPeakState.Accepted, ((CellPeak)Grid[2, 8]).State);
			Assert.Same(Grid[2, 4], Compound(2).AutoDecided);

			// A decided peak below the limit of quantitation also reports the limit.
			_form.ShowSample("1002");
			// 0.3 is below Anthracene's limit of 0.5.
			Assert.Equal(0.3, Compound(2).AutoDecided.FinalConcentration, 6);
			Assert.Equal(("<", 0.5), (Result(2).ResultSmallerPrefix, Result(2).Result));
		}

		[Fact]
		public void LeavingACompoundOutOfTheSumChangesTheResult()
		{
			Open();
			Review(5, 1, "Leave out of the result sum");
			Assert.Equal(CellCompoundSumState.Excluded, Compound(5).State);
			// -1 is the stored state for a compound left out, keyed by sample, result code and
			// compound.
			Assert.Equal(-1, Set.TableCompoundAttributes.Rows.Find(new[] { "1001", "BF", "BkF (2)" })["State"]);
			// With BkF out, BbkF is summed instead, which gives its 7.
			Assert.Equal(new[] { false, true, false }, new[] { 3, 4, 5 }.Select(r => Compound(r).DoSum));
			Assert.Equal(7.0, Result(3).Result, 6);
			Review(5, 1, "Default (may be summed)");
			Assert.Equal(new[] { true, false, true }, new[] { 3, 4, 5 }.Select(r => Compound(r).DoSum));
			Assert.Equal(6.0, Result(3).Result, 6);
		}

		[Fact]
		public void CommentAndOverruleLandInResultAttributesAndComeBackAfterSaveAndOpen()
		{
			Open();
			// Each answer is armed before the menu click, because the input box blocks until it is
			// answered.
			Answer("checked");
			Review(3, 0, "Comment...");
			Answer("4.5");
			Review(3, 0, "Overrule concentration...");
			var row = Set.TableResultAttributes.Rows.Find(new[] { "1001", "BF" });
			Assert.Equal(new object[] { "checked", 4.5 }, new[] { row["Comment"], row["OverruleConcentration"] });
			Assert.Equal(("checked", 4.5), (Result(3).Comment, Result(3).Result));

			Reopen(Path.Combine(_root, "super.zip"));
			Assert.Equal(("checked", 4.5, ""), (Result(3).Comment, Result(3).Result, Result(3).ResultSmallerPrefix));
			_form.ShowSample("1002");
			// Sample 1002 has no result attributes; -1 is read back as no overrule.
			Assert.Equal(("", -1.0), (Result(3).Comment, Result(3).OverruleConcentration));
			_form.ShowSample("1001");
			Assert.Equal(4.5, Result(3).OverruleConcentration);
			Assert.Equal("Saved", _form.sslModified.Text);
			// Only the 1001/BF pair got attributes, so one row survives the round trip.
			Assert.Single(Set.TableResultAttributes.Rows.Cast<DataRow>());
			Review(3, 0, "Remove overrule");
			Assert.Equal(6.0, Result(3).Result, 6);
		}

		[Fact]
		public void OpenRefusesASuperBatchHoldingOtherTypes()
		{
			Open();
			var file = Path.Combine(_root, "super.zip");
			Reopen(file);
			// A value of a type outside the data set's own types is saved with the super batch;
			// opening must then throw an exception whose text names that type.
			Set.TableSuperBatchInfo.ExtendedProperties["Origin"] = new Uri("file:///data");
			_form.SaveSuperBatch(file);
			Assert.Contains("does not hold System.Uri", Assert.ThrowsAny<Exception>(() => _form.OpenSuperBatch(file)).ToString());
		}

		[Fact]
		public void OpenUpgradesTheOlderFromLimsLayout()
		{
			_form = new MainForm(new string[0]);
			var old = new SuperDataSet();
			old.DataSet.ExtendedProperties["VersionNumber"] = 2;
			// A version-2 layout with the old column names InstChar and InstMeth; InstMeth is left
			// null.
			var lims = old.DataSet.Tables.Add("FromLims");
			foreach (var name in "SampleNumber ResultCode InspectionLot InstMeth Unit InstChar".Split(' '))
				lims.Columns.Add(name);
			lims.Columns.Add("Decimals", typeof(int));
			lims.Columns.Add("SpecificationLimit", typeof(double));
			lims.Rows.Add("1001", "BF", "L1", null, "mg/kg", "C1", 1, 10.0);
			Directory.CreateDirectory(_root);
			old.DataSet.WriteAsZip(Path.Combine(_root, "old.zip"));

			_form.OpenSuperBatch(Path.Combine(_root, "old.zip"));
			var row = Set.TableFromLims.Rows.Cast<DataRow>().Single();
			// The old columns are renamed, and the null InstMeth becomes an empty string so it can
			// be part of the primary key checked below.
			Assert.Equal(new object[] { "C1", "" }, new[] { row["InspChar"], row["InspMeth"] });
			Assert.False(Set.TableFromLims.Columns.Contains("InstChar") || Set.TableFromLims.Columns.Contains("InstMeth"));
			Assert.Equal(new[] { "SampleNumber", "InspMeth", "ResultCode", "InspectionLot" }, Set.TableFromLims.PrimaryKey.Select(c => c.ColumnName));
			Assert.True(Set.TableResultAttributes.Columns.Contains("OverruleConcentration"));
			Assert.Equal(5, Set.DataSet.ExtendedProperties["VersionNumber"]);
			Assert.Equal("Upgraded to version: 5", Set.TableAuditTrail.Rows.Cast<DataRow>().Last()["Comment"]);
		}
	}
}
