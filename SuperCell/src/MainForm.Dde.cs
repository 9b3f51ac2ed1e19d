using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;
using NDde;
using NDde.Client;
using NDde.Server;

namespace SuperCell
{
	/// <summary>
	/// The DDE link with the quantitation host's add-in: the host tells SuperCell to reload the
	/// batches it saved, and SuperCell has the host that opened a batch navigate and substitute ISTDs.
	/// </summary>
	public partial class MainForm
	{
		SuperCellDdeServer _ddeServer;

		// The Batch table of each batch file: the super batch renumbers BatchID, the host knows the file's.
		readonly Dictionary<string, DataTable> _fileBatches = new Dictionary<string, DataTable>();

		void RegisterDdeServer()
		{
			_ddeServer = new SuperCellDdeServer(this);
			_ddeServer.Register();
			Disposed += (sender, e) => _ddeServer.Unregister();
		}

		/// <summary>
		/// Re-adds every batch of the super batch (AddBatch skips unchanged files), recalculates and
		/// shows the sample again.
		/// </summary>
		public void LoadBatches()
		{
			if (FileName == null)
				return;
			_fileBatches.Clear();
			var folder = Path.GetDirectoryName(Path.GetFullPath(FileName));
			foreach (var relative in SuperDataSet.superDataSet.TableSuperBatchInfo.Rows.Cast<DataRow>().Select(r => (string)r["RelativePath"]).ToList())
				SuperDataSet.superDataSet.AddBatch(folder, relative);
			SuperDataSet.superDataSet.Calculate();
			ShowErr();
			ShowSamples();
		}

		/// <summary>
		/// The full path of the cell's batch file, as the host's add-in builds it for its service name.
		/// </summary>
		string BatchFile(CellSampleRoot cell)
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FileName)), (string)cell.BatchInfoRow["RelativePath"]));
		}

		/// <summary>
		/// Executes the command in the host that has the cell's batch open; false when none has, or it
		/// did not process the command.
		/// </summary>
		bool ExecMassHunter(CellSampleRoot cell, Func<string> command)
		{
			using var client = new DdeClient("SuperCellMH " + MyUtils.RemoveDiacritic(BatchFile(cell)), "SYSTEM");
			try
			{
				client.Connect();
				client.Execute(command(), 3000);
				return true;
			}
			catch (DdeException)
			{
				return false;
			}
			finally
			{
				client.Disconnect();
			}
		}

		/// <summary>
		/// Shows the focused cell's data in the quantitation host; done by the DDE link. Called
		/// whenever a data cell gets the focus, which also enables the LIMS export.
		/// </summary>
		public void NavigateToMassHunterData()
		{
			exportToLimsToolStripMenuItem.Enabled = true;
			var cell = SuperDataSet.SuperSelection.Cell;
			if (cell?.TargetCompoundRow == null)
				return;
			ExecMassHunter(cell, () => string.Format("NAVIGATE {0},{1},{2}", FileBatchId(cell), cell.SampleId, cell.CompoundId));
		}

		short FileBatchId(CellSampleRoot cell)
		{
			var file = BatchFile(cell);
			if (!_fileBatches.TryGetValue(file, out var batch))
			{
				var data = new BatchDataSet(new AppCommandContext());
				data.OpenBatchTable(Path.GetDirectoryName(Path.GetDirectoryName(file)), Path.GetFileName(file), true);
				_fileBatches[file] = batch = data.Tables["Batch"];
			}
			return (short)batch.Select("SampleID=" + cell.SampleId)[0]["BatchID"];
		}

		void substituteIstdToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var cell = SuperDataSet.SuperSelection.Cell;
			if (cell?.IstdCompoundRow == null)
				return;
			var istds = SuperDataSet.superDataSet.TableTargetCompound.Select(string.Format("BatchID={0} AND SampleID={1} AND CompoundType='ISTD' AND CompoundID<>{2}",
				cell.BatchId, cell.SampleId, cell.IstdCompoundId), "CompoundName");
			if (istds.Length == 0)
			{
				MessageBox.Show(this, "The batch has no other ISTD.", Application.ProductName);
				return;
			}
			using var dialog = new Form { Text = "Substitute ISTD " + cell.IstdCompoundRow["CompoundName"], FormBorderStyle = FormBorderStyle.FixedDialog,
				MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, 70) };
			var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(10, 10), Width = 280 };
			combo.Items.AddRange(istds.Select(r => r["CompoundName"]).ToArray());
			combo.SelectedIndex = 0;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 40) };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 40) };
			dialog.Controls.AddRange(new Control[] { combo, ok, cancel });
			dialog.AcceptButton = ok;
			dialog.CancelButton = cancel;
			if (dialog.ShowDialog(this) == DialogResult.OK
				&& !ExecMassHunter(cell, () => string.Format("SUBSTITUTE_ISTD {0},{1}", cell.IstdCompoundId, istds[combo.SelectedIndex]["CompoundID"])))
				MessageBox.Show(this, "No quantitation program with the batch open substituted the ISTD.", Application.ProductName);
		}

		/// <summary>
		/// Service "SuperCell", topic "SYSTEM": the host's add-in sends LOADBATCHES after it saved a batch.
		/// </summary>
		sealed class SuperCellDdeServer(MainForm form) : DdeServer("SuperCell")
		{
			protected override bool OnBeforeConnect(string topic)
			{
				return string.Equals(topic, "SYSTEM", StringComparison.OrdinalIgnoreCase);
			}

			protected override ExecuteResult OnExecute(DdeConversation conversation, string command)
			{
				if (!string.Equals(command.Trim(), "LOADBATCHES", StringComparison.OrdinalIgnoreCase))
					return ExecuteResult.NotProcessed;
				form.LoadBatches();
				return ExecuteResult.Processed;
			}
		}
	}
}
