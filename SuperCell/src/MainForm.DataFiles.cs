using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SuperCell
{
	/// <summary>
	/// The data files view below the grid: the *.D folders of the data folder (FindFiles.Files),
	/// their owners, and creating their quantitation batches into the super batch.
	/// </summary>
	public partial class MainForm
	{
		// The batches (included rows of one batch number) not started yet, and the batch files of the run.
		readonly Queue<DataRow[]> _batchesToStart = new Queue<DataRow[]>();
		readonly List<string> _createdBatches = new List<string>();

		/// <summary>
		/// Scans the data folder for *.D folders, then reads their owners.
		/// </summary>
		public void RefreshDataFiles()
		{
			FindFiles.Execute(tbDataFolder.Text);
			FindFiles.RefreshOwner();
		}

		/// <summary>
		/// Takes ownership of the included files (a Cancel in the prompt stops), then starts one
		/// batch per batch number over its included files that are now mine, CreateBatchWaitTime ms
		/// apart. When every console has ended, the batch files written are added to the super batch.
		/// </summary>
		public void CreateBatches()
		{
			FindFiles.SetOwnerCancelled = false;
			var included = FindFiles.Files.Select("Include = true", "Batch, FileName");
			foreach (var row in included)
			{
				FindFiles.SetOwner(row);
				if (FindFiles.SetOwnerCancelled)
					break;
			}
			FindFiles.RefreshOwner();
			if (FindFiles.SetOwnerCancelled)
				return;
			foreach (var batch in included.Where(FindFiles.IsOwnedByMe).GroupBy(r => r["Batch"]))
				_batchesToStart.Enqueue(batch.ToArray());
			_createdBatches.Clear();
			btCreateBatches.Enabled = false;
			tmCreateBatches.Interval = Math.Max(1, Settings1.Default.CreateBatchWaitTime);
			tmCreateBatches_Tick(null, EventArgs.Empty);
			tmCreateBatches.Start();
		}

		void tmCreateBatches_Tick(object sender, EventArgs e)
		{
			if (_batchesToStart.Count > 0)
			{
				var rows = _batchesToStart.Dequeue();
				_createdBatches.Add(Path.Combine((string)rows[0]["FilePath"], "QuantResults", (string)rows[0]["BatchName"]));
				CreateMhBatch.Execute(_createdBatches.Count, rows[0], rows.Select(r => (string)r["FileName"]).ToList());
			}
			else if (CreateMhBatch.Count == 0)
			{
				tmCreateBatches.Stop();
				btCreateBatches.Enabled = true;
				if (FileName != null)
					AddBatches(_createdBatches.Where(File.Exists));
			}
		}

		IEnumerable<DataRow> SelectedDataFiles()
		{
			return dgvDataFiles.SelectedRows.Cast<DataGridViewRow>().Select(r => ((DataRowView)r.DataBoundItem).Row).ToList();
		}

		void dgvDataFiles_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
		{
			e.Column.ReadOnly = e.Column.DataPropertyName != "Include";
		}

		void btRefreshDataFiles_Click(object sender, EventArgs e)
		{
			RefreshDataFiles();
		}

		void btTakeOwnership_Click(object sender, EventArgs e)
		{
			foreach (var row in SelectedDataFiles())
				FindFiles.SetOwner(row);
			FindFiles.RefreshOwner();
		}

		void btRelease_Click(object sender, EventArgs e)
		{
			foreach (var row in SelectedDataFiles())
				FindFiles.Release(row);
			FindFiles.RefreshOwner();
		}

		void btCreateBatches_Click(object sender, EventArgs e)
		{
			dgvDataFiles.EndEdit();
			BindingContext[FindFiles.Files].EndCurrentEdit();
			CreateBatches();
		}
	}
}
