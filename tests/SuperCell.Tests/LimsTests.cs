/*
 * Each test gets a fresh MainForm and a temp folder holding the LIMS import and export folders, an
 * inspection method map and two LIMS files for sample 1002, set through static Settings1 and
 * MainForm members. The tests drive the real menus: Menu clicks an item while a Windows Forms
 * timer answers every modal form, collecting message box texts and handing other dialogs, in
 * order, to the given actions. They check the import, the CSV export, the Excel workbook, and that
 * the Options and Inspection methods dialogs save only what OK confirmed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using SourceGrid;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace SuperCell.Tests
{
	/// <summary>
	/// The File menu's LIMS and Excel items and the Tools dialogs on the test batches. The map ties
	/// inspection method GC1 to method code SS1; sample 1002 has two LIMS files (differing only in
	/// the ANT limit), 1001 none.
	/// </summary>
	public class LimsTests : IDisposable
	{
		readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// Built in the field initializer, before the constructor sets the folders and the map
		/// file.
		/// </summary>
		readonly MainForm _form = new(new string[0]);

		public LimsTests()
		{
			// The assignment yields the path, so one line sets the setting and creates the folder.
			Directory.CreateDirectory(Settings1.Default.LimsImportFolder = Path.Combine(_root, "in"));
			Directory.CreateDirectory(Settings1.Default.LimsExportFolder = Path.Combine(_root, "out"));
			MainForm.InspectionMethodMapFile = Path.Combine(_root, "map.xml");
			var map = new InspectionMethodDataSet();
			map.Methods.Rows.Add("GC1", "SS1");
			map.WriteXml(MainForm.InspectionMethodMapFile);
			// The two files share the sample and differ in the name's timestamp and the ANT limit,
			// 1 against 9; the import is expected to take the later file, giving 9.
			Lims("QGCMS_1002_20240101_080000.xml", Row("ANT", "C-ANT", "mg/kg", 1, "1"), Row("", "BF", "%", 5, "0.0002"));
			Lims("QGCMS_1002_20240301_080000.xml", Row("ANT", "C-ANT", "mg/kg", 1, "9"), Row("", "BF", "%", 5, "0.0002"));
		}

		public void Dispose()
		{
			SuperDataSet.Modified = false;
			_form.Dispose();
			Directory.Delete(_root, true);
		}

		/// <summary>
		/// The requirement rows go inside one lims root element.
		/// </summary>
		void Lims(string name, params string[] rows) =>
			File.WriteAllText(Path.Combine(_root, "in", name), "<lims>" + string.Concat(rows) + "</lims>");

		static string Row(string subst, string chr, string unit, int decimals, string limit) =>
			$"<requirement><meth_id>GC1</meth_id><subst_id>{subst}</subst_id><char_id>{chr}</char_id><inspectionlot>L1</inspectionlot><decimals>{decimals}</decimals><unit>{unit}</unit><upper_limit>{limit}</upper_limit></requirement>";

		SuperGrid Grid => _form.SuperGrid;

		void Open()
		{
			// Tests that need data call this first; the options and inspection method tests work
			// without it.
			_form.NewSuperBatch(Path.Combine(_root, "super.zip"));
			_form.AddBatches(TestBatches.Write(_root));
		}

		// Clicks the item of the main menu while a timer answers each modal form that opens: message
		// boxes with OK, other forms by the next answer. Returns the message boxes' texts.
		List<string> Menu(string menu, string item, params Action<Form>[] answers)
		{
			var texts = new List<string>();
			var seen = new HashSet<Form>();
			using var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
				{
					// Forms whose type has a private string field msgbox_text are taken as message
					// boxes and closed with OK.
					if (form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) is string text)
					{
						texts.Add(text);
						Click(form, "OK");
					}
					else
						answers[seen.Count - texts.Count - 1](form);
				}
			};
			timer.Start();
			var top = _form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == menu);
			// PerformClick runs the handler on this thread, so the modal forms it opens are
			// answered by the timer while it waits.
			top.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();
			return texts;
		}

		static void Click(Form form, string button) => form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();

		/// <summary>
		/// Find searches nested controls too; Single requires exactly one control with that name.
		/// </summary>
		static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

		[Fact]
		public void ImportReadsTheNewestFileAndReportsASampleWithoutFile()
		{
			Open();
			// Sample 1001 has no LIMS file: the import reports it in one message box and reads
			// 1002.
			Assert.Equal(new[] { "Missing LIMS file for sample\r\n'1001'." }, Menu("&File", "&Import from LIMS"));
			var rows = SuperDataSet.superDataSet.TableFromLims.Select("", "ResultCode");
			// Rows sorted by ResultCode; with an empty subst_id, as in the BF requirement, the
			// result code is the char_id, BF.
			Assert.Equal(new[] { "1002|GC1|ANT|C-ANT|mg/kg|1|9", "1002|GC1|BF|BF|%|5|0.0002" },
				rows.Select(r => string.Join("|", r["SampleNumber"], r["InspMeth"], r["ResultCode"], r["InspChar"], r["Unit"], r["Decimals"], r["SpecificationLimit"])));
			_form.ShowSample("1002");
			// Row 2 of sample 1002's grid is ANT, whose limit is the newer file's 9.
			Assert.Equal(9, ((CellResult)Grid[2, 0]).UnitScaledSpecificationLimit);
		}

		[Fact]
		public void ExportNeedsACommentAboveTheLimitThenWritesOneRowPerResult()
		{
			Open();
			Menu("&File", "&Import from LIMS");
			_form.ShowSample("1002");
			var file = Path.Combine(_root, "out", "1002.csv");
			// Without a focused cell, export shows nothing and writes no file.
			Assert.Empty(Menu("&File", "&Export to LIMS")); // no focused cell yet
			Assert.False(File.Exists(file));
			Grid.Selection.Focus(new Position(2, 4), true);
			Assert.NotNull(SuperDataSet.SuperSelection.Cell);
			// BF's result, written as 0.00025 below, lies above its limit 0.0002, so the export
			// stops until it has a comment.
			Assert.Equal(new[] { "Results above the specification limit need a comment:\r\nBF" }, Menu("&File", "&Export to LIMS"));
			Assert.False(File.Exists(file));

			((CellResult)Grid[3, 0]).Comment = "checked; twice";
			Assert.Equal(new[] { "LIMS result file created:\r\n" + file }, Menu("&File", "&Export to LIMS"));
			// A header line, then one line per result in the header's field order, with the user
			// name under PRUEFER.
			Assert.Equal(new[]
			{
				"SAMPID;INSPCHAR;INSPMETH;SUBST;ATTRIBUT;MBEWERTG;GRUPPE1;CODE1;MITTELWERT;PRUEFER;QERGDATH;SAMP_POS;MASCHINE;OVERWRITE;NO_SKIP;PRUEFBEMKT",
				$"1002;C-ANT;GC1;;<;;;;0.5;{Environment.UserName};M3;;;;;",
				$"1002;BF;GC1;;;;;;0.00025;{Environment.UserName};M4;;;;;checked, twice",
			}, File.ReadAllLines(file));
		}

		[Fact]
		public void ExcelExportWritesFilesTableSummaryCalibrationAndIons()
		{
			// Exports the shown sample through the File menu's save dialog.
			void Export(string name) => Menu("&File", "Export to E&xcel...", dialog =>
			{
				// The editable combo box, unlike the drop-down lists, is the file name box of the
				// save dialog.
				dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = name;
				Click(dialog, "Save");
			});
			Open();
			var file = Path.Combine(_root, "1001.xlsx");
			Export(file);
			using var book = new XLWorkbook(file);
			Assert.Equal(new[] { "Files", "Table", "Summary", "Calibration", "Ions" }, book.Worksheets.Select(w => w.Name));
			// Below the header row, the Files sheet lists the data files of sample 1001, sorted
			// here for the check.
			Assert.Equal(new[] { "QC3_SS1_1001.D", "QC3_SS1_1001_10.D", "QC4_SS1_1001.D" }, book.Worksheet("Files").Column(1).CellsUsed().Skip(1).Select(c => c.GetString()).OrderBy(n => n));
			// Each result row keeps its result and result code in the same columns, and its first compound, and
			// that compound's separation, under their headers.
			var table = book.Worksheet("Table");
			// Result rows 3 and 4, columns 2, 3, 4 and 6, hold the result, result code, compound
			// and separation.
			Assert.Equal(new[] { "12.0 ANT Anthracene QC3", "6.0 BF BbF (1) QC4" }, new[] { 3, 4 }.Select(r => string.Join(" ", new[] { 2, 3, 4, 6 }.Select(c => table.Cell(r, c).GetString()))));
			Assert.Equal(("Dilution", "Sep."), (table.Cell(1, 4).GetString(), table.Cell(1, 6).GetString()));
			var summary = book.Worksheet("Summary").RowsUsed().Skip(1).Select(r => r.Cell(1).GetString() + " " + r.Cell(2).GetString() + " " + r.Cell(3).GetString());
			Assert.Equal(new[] { "1001 ANT 12.0", "1001 BF 6.0" }, summary);
			var calibration = book.Worksheet("Calibration");
			// Row 1 heads the calibration levels three columns apart, at columns 4, 7 and 10.
			Assert.Equal(new[] { "L1", "L20", "L5" }, new[] { 4, 7, 10 }.Select(c => calibration.Cell(1, c).GetString()));
			Assert.Equal(new object[] { "QC3-SS1", "Anthracene", "D", 1.0, 150.0 + 1, 0.5 },
				new[] { 1, 2, 3 }.Select(c => (object)calibration.Cell(4, c).GetString()).Concat(new[] { 4, 5, 6 }.Select(c => (object)calibration.Cell(4, c).GetDouble())));

			// Sample 1003's only data file has an apostrophe, and its batch another ISTD: the Ions sheet lists
			// that ISTD of that batch alone.
			_form.AddBatches(new[] { TestBatches.Write(_root, "QC5_SS1", new TestBatches.Peak("QC5_SS1_1003'a", "BbF (1)", 2)) });
			// The added batch is BatchID 2, and Single requires it to have exactly one ISTD, which
			// is renamed here.
			SuperDataSet.superDataSet.TableTargetCompound.Select("BatchID=2 AND CompoundType='ISTD'").Single()["CompoundName"] = "d12-Chrysene (C)";
			_form.ShowSample("1003");
			file = Path.Combine(_root, "1003.xlsx");
			Export(file);
			using var book1003 = new XLWorkbook(file);
			// The apostrophe stays in the file name as written.
			Assert.Equal("QC5_SS1_1003'a.D", book1003.Worksheet("Files").Cell(2, 1).GetString());
			Assert.Equal(new[] { "QC5-SS1|d12-Chrysene (C)|", "QC5-SS1|BbF (1)|C" },
				new[] { 3, 4 }.Select(r => string.Join("|", new[] { 1, 2, 3 }.Select(c => book1003.Worksheet("Calibration").Cell(r, c).GetString()))));
			var ions = book1003.Worksheet("Ions");
			Assert.Equal("d12-Chrysene (C) QC5 1000", string.Join(" ", new[] { 1, 4, 6 }.Select(c => ions.Cell(3, c).GetString())));
			Assert.DoesNotContain("d10-Anthracene (D)", ions.Column(1).CellsUsed().Select(c => c.GetString()));
		}

		[Fact]
		public void OptionsSavesWhatOkConfirmedAndCancelSavesNothing()
		{
			// Records each save and cancels it, so the user's settings file stays as it was.
			var saved = new List<string>();
			SettingsSavingEventHandler saving = (s, e) =>
			{
				// Records the two values at the moment of the save as "folder limit".
				saved.Add(Settings1.Default.LimsImportFolder + " " + Settings1.Default.DetectionLimit);
				e.Cancel = true;
			};
			Settings1.Default.SettingsSaving += saving;
			Open();
			var result = Grid[2, 0];
			Menu("&Tools", "&Options...", dialog =>
			{
				Find<TextBox>(dialog, "tbLimsImport").Text = "lims";
				Find<NumericUpDown>(dialog, "nupDetectionLimit").Value = 0.25m;
				Click(dialog, "OK");
			});
			// OK rebuilds the grid, so the cell at row 2, column 0 is a new object.
			Assert.NotSame(result, Grid[2, 0]);
			result = Grid[2, 0];
			Menu("&Tools", "&Options...", dialog =>
			{
				Find<TextBox>(dialog, "tbLimsImport").Text = "other";
				Click(dialog, "Cancel");
			});
			// Only the OK save is recorded; Cancel neither saves, nor changes the setting, nor
			// rebuilds the grid.
			Assert.Equal(new[] { "lims 0.25" }, saved);
			Assert.Equal("lims", Settings1.Default.LimsImportFolder);
			Assert.Same(result, Grid[2, 0]);
			// The handler is removed, since Settings1.Default is shared by all tests.
			Settings1.Default.SettingsSaving -= saving;
		}

		[Fact]
		public void InspectionMethodsDialogWritesTheMapThatSuperDataSetReads()
		{
			Menu("&Tools", "&Inspection methods...", dialog =>
			{
				var grid = Find<DataGridView>(dialog, "dgvInspMeth");
				Assert.Equal("GC1", grid.Rows[0].Cells[0].Value);
				// Column 1 is changed directly and column 0 through the editing control, with OK
				// clicked while that edit is still open; both changes must reach the map.
				grid.Rows[0].Cells[1].Value = "SS2";
				// OK right after typing, with the cell still in edit.
				grid.CurrentCell = grid.Rows[0].Cells[0];
				grid.BeginEdit(true);
				grid.EditingControl.Text = "GC3";
				Click(dialog, "OK");
			});
			// Constructing a SuperDataSet reloads the static inspectionMethodDataSet from the map
			// file the dialog wrote.
			new SuperDataSet();
			Assert.Equal(new[] { "GC3 SS2" }, SuperDataSet.inspectionMethodDataSet.Methods.Rows.Cast<InspectionMethodDataSet.MethodsRow>().Select(r => r.InspectionMethod + " " + r.MethodCode));
		}
	}
}
