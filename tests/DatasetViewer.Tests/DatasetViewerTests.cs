/*
 * Tests the viewer's DataSet file handling and its main window by building a small two-table
 * DataSet with one relation and writing it with WriteBinary. Each test either reads that data back
 * with MyDataSet, or starts MainForm with the file's path and inspects its tabs and relations
 * text. MainForm's private startup handler and fields are reached by reflection, so the form does
 * its loading without a message loop or being shown.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DatasetViewer;
using Xunit;

namespace DatasetViewer.Tests
{
	public class DatasetViewerTests
	{
		static DataSet MakeDataSet()
		{
			var ds = new DataSet("Sample");
			var batch = ds.Tables.Add("Batch");
			batch.Columns.Add("BatchID", typeof(int));
			batch.Columns.Add("Name", typeof(string));
			var peak = ds.Tables.Add("Peak");
			peak.Columns.Add("BatchID", typeof(int));
			peak.Columns.Add("Area", typeof(double));
			// Adding the relation also creates, by default, a unique key on Batch.BatchID and a
			// foreign key on Peak.BatchID, so the Batch rows go in before the Peak row that refers
			// to batch 1.
			ds.Relations.Add("FK_Batch_Peak", batch.Columns["BatchID"], peak.Columns["BatchID"]);
			batch.Rows.Add(1, "first");
			batch.Rows.Add(2, "second");
			peak.Rows.Add(1, 12.5);
			return ds;
		}

		static string WriteBinaryFile()
		{
			var path = Path.GetTempFileName();
			using (var stream = File.Create(path))
				MakeDataSet().WriteBinary(stream);
			return path;
		}

		static MainForm StartMainForm(params string[] args)
		{
			var form = new MainForm(args);
			// The test relies on the private TimerStartupTick handler to load the file named in
			// args; it is invoked directly with a null sender instead of waiting for a timer tick.
			typeof(MainForm).GetMethod("TimerStartupTick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(form, new object[] { null, EventArgs.Empty });
			return form;
		}

		/// <summary>
		/// GetField returns null for an unknown name, so a misspelt field throws
		/// NullReferenceException here; a field of another type throws InvalidCastException.
		/// </summary>
		static T Field<T>(MainForm form, string name) =>
			(T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

		[Fact]
		public void FileArgumentShowsRelationsAndOneTabPerTable()
		{
			var path = WriteBinaryFile();
			using var form = StartMainForm(path);
			var tabs = Field<TabControl>(form, "tabs");
			var relations = Field<TextBox>(form, "tbRelations").Text;

			// The Relations tab comes first, then one tab per table in the DataSet's order.
			Assert.Equal(new[] { "Relations", "Batch", "Peak" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
			Assert.Contains("FK_Batch_Peak", relations);
			// The expected text holds, one entry per line and trimmed of indentation, the relation
			// name, the parent table and column, then the child table and column.
			var lines = relations.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
			Assert.Equal(new[] { "FK_Batch_Peak", "Batch", "BatchID", "Peak", "BatchID" }, lines);
			// Tab 2 is Peak, and its first control must be the grid bound to that table.
			var grid = (DataGridView)tabs.TabPages[2].Controls[0];
			Assert.True(grid.ReadOnly);
			Assert.Equal("Peak", ((DataTable)grid.DataSource).TableName);
			Assert.Equal(1, ((DataTable)grid.DataSource).Rows.Count);
		}

		[Fact]
		public void NoArgumentShowsOnlyEmptyRelationsTab()
		{
			using var form = StartMainForm();
			Assert.Single(Field<TabControl>(form, "tabs").TabPages);
			// Without an argument, nothing is loaded and the relations box stays empty.
			Assert.Equal("", Field<TextBox>(form, "tbRelations").Text);
		}

		[Fact]
		public void WriteBinaryReadFromFileRoundTrip()
		{
			var ds = MyDataSet.ReadFromFile(WriteBinaryFile());
			Assert.Equal(2, ds.Tables["Batch"].Rows.Count);
			Assert.Equal("second", ds.Tables["Batch"].Rows[1]["Name"]);
			Assert.Equal(12.5, ds.Tables["Peak"].Rows[0]["Area"]);
			Assert.Equal("FK_Batch_Peak", ds.Relations[0].RelationName);
		}

		// A value of another type, in the DataSet's own properties or in a table's, stops the read.
		[Fact]
		public void ReadBinaryRefusesTypesThatADataSetDoesNotHold()
		{
			// Each delegate picks where the Uri goes: first the DataSet's own extended properties,
			// then those of table 0, Batch.
			foreach (var properties in new Func<DataSet, PropertyCollection>[] { d => d.ExtendedProperties, d => d.Tables[0].ExtendedProperties })
			{
				var ds = MakeDataSet();
				properties(ds)["Origin"] = new Uri("file:///data");
				var stream = new MemoryStream();
				// WriteBinary accepts the Uri; only the read is expected to fail.
				ds.WriteBinary(stream);
				stream.Position = 0;
				var error = Assert.ThrowsAny<Exception>(() => MyDataSet.ReadBinary(stream));
				// ToString includes inner exceptions, so the message may come from a wrapped
				// exception.
				Assert.Contains("does not hold System.Uri", error.ToString());
			}
		}

		[Fact]
		public void WriteAsZipStoresDatasetBinPart()
		{
			var path = Path.GetTempFileName();
			MakeDataSet().WriteAsZip(path);
			using var package = Package.Open(path, FileMode.Open, FileAccess.Read);
			// WriteAsZip must write a package with exactly one part ending in dataset.bin, in the
			// format ReadBinary reads.
			var part = package.GetParts().Single(p => p.Uri.OriginalString.EndsWith("dataset.bin"));
			using var stream = part.GetStream();
			var ds = MyDataSet.ReadBinary(stream);
			Assert.Equal(new[] { "Batch", "Peak" }, ds.Tables.Cast<DataTable>().Select(t => t.TableName));
			Assert.Equal(2, ds.Tables["Batch"].Rows.Count);
		}
	}
}
