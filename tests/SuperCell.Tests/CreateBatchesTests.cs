/*
 * Runs MainForm.CreateBatches end to end in the separate domain made by
 * DataFilesTests.QuantConsoleDomain. Job is serializable so DoCallBack can carry it into that
 * domain, where it sets the settings, includes every listed data file, creates the batches and
 * waits for two to reach the super batch. It leaves three sorted string arrays in the domain's
 * data, which the test copies out before unloading the domain and then compares.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SuperCell.Tests
{
	public class CreateBatchesTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance per test, so each test gets its own folder, removed in
		/// Dispose.
		/// </summary>
		readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public void Dispose() => Directory.Delete(_root, true);

		// Runs in the console stand-in's domain (DataFilesTests.QuantConsoleDomain). Leaves "files" (the
		// data files listed), "batches" (the super batch's batch files) and "grid" (per sample, the data
		// files in its grid).
		[Serializable]
		sealed class Job(string root)
		{
			public void Run()
			{
				// Set inside the job, because the new domain has its own Settings1.Default.
				Settings1.Default.MethodFolder = Path.Combine(root, "Methods");
				Settings1.Default.CreateBatchWaitTime = 200;
				var form = new MainForm(new string[0]);
				form.NewSuperBatch(Path.Combine(root, "super.zip"));
				foreach (DataRow row in DataFilesTests.ListDataFiles(Path.Combine(root, "DataFiles")))
					row["Include"] = true;
				form.CreateBatches();
				var set = SuperDataSet.superDataSet;
				// Polls up to 600 times at 50 ms, about 30 seconds, pumping messages so the batch
				// creation can finish; on timeout it goes on and the assertions show what is
				// missing.
				for (int i = 0; i < 600 && set.TableSuperBatchInfo.Rows.Count < 2; i++)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				var domain = AppDomain.CurrentDomain;
				// Entries take the form "sample:file" and are sorted, so they can be compared
				// directly with the grid's list.
				domain.SetData("files", FindFiles.Files.Rows.Cast<DataRow>().Select(r => r["SampleNumber"] + ":" + r["FileName"]).OrderBy(f => f).ToArray());
				domain.SetData("batches", set.TableSuperBatchInfo.Rows.Cast<DataRow>().Select(r => (string)r["RelativePath"]).OrderBy(p => p).ToArray());
				domain.SetData("grid", set.SuperCategory.SampleNumbers.SelectMany(sample =>
				{
					form.ShowSample(sample);
					var grid = form.SuperGrid;
					// Every cell of each sample's grid is scanned; Distinct keeps one entry per
					// data file even when it fills several cells.
					return Enumerable.Range(0, grid.RowsCount).SelectMany(r => Enumerable.Range(0, grid.ColumnsCount).Select(c => grid[r, c]))
						.OfType<CellDataCompound>().Select(d => sample + ":" + d.DataFileName).Distinct();
				}).OrderBy(f => f).ToArray());
				SuperDataSet.Modified = false;
				form.Dispose();
			}
		}

		[Fact]
		public void CreateBatchesQuantitatesTheIncludedFilesIntoTheSuperBatch()
		{
			DataFilesTests.Copy("DataFiles", _root);
			DataFilesTests.Copy("Methods", _root);
			var domain = DataFilesTests.QuantConsoleDomain(_root);
			domain.DoCallBack(new Job(_root).Run);
			var files = (string[])domain.GetData("files");
			var batches = (string[])domain.GetData("batches");
			var grid = (string[])domain.GetData("grid");
			// The arrays are read before the unload, since the domain's data goes with it.
			AppDomain.Unload(domain);

			Assert.Equal(4, files.Length);
			// Two batch files, one per sample number, each named from that number, QC3_SS1 and the
			// user name, with paths relative to the super batch under DataFiles/QuantResults.
			Assert.Equal(new[] { "25576229", "25576230" }.Select(s => Path.Combine("DataFiles", "QuantResults", s + "_QC3_SS1_" + MainForm.UserName + ".batch.bin")), batches);
			// Every listed file must appear in its sample's grid, and nothing else.
			Assert.Equal(files, grid);
		}
	}
}
