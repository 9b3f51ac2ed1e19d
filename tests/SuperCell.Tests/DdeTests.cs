using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;
using NDde.Client;
using NDde.Server;
using SourceGrid;
using Xunit;

namespace SuperCell.Tests
{
	/// <summary>
	/// The DDE link with the host's add-in, on a main window with a new super batch of the test
	/// batches (see SuperBatchTests for the grid of sample 1001).
	/// </summary>
	public class DdeTests : IDisposable
	{
		readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		readonly MainForm _form;

		public DdeTests()
		{
			_form = new MainForm(new string[0]);
			_form.NewSuperBatch(Path.Combine(_root, "super.zip"));
			_form.AddBatches(TestBatches.Write(_root));
		}

		public void Dispose()
		{
			SuperDataSet.Modified = false;
			_form.Dispose();
			Directory.Delete(_root, true);
		}

		SuperGrid Grid => _form.SuperGrid;

		// Runs the action on another thread, as another program would, while this thread pumps the
		// messages that bring the DDE hooks to it.
		static void Run(Action action)
		{
			Exception error = null;
			var thread = new Thread(() =>
			{
				try { action(); }
				catch (Exception e) { error = e; }
			});
			thread.Start();
			while (thread.IsAlive)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		// A host's add-in serving the batch file; registered on a thread without a message loop, so
		// its hooks run on the listener's threads.
		sealed class Host : DdeServer
		{
			public readonly List<string> Commands = new();

			public Host(string code) : base("SuperCellMH " + BatchFile(code))
			{
				Run(Register);
			}

			public static string BatchFile(string code) => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(MainForm.Mainform.FileName)), code, "QuantResults", code + ".batch.bin");

			protected override ExecuteResult OnExecute(DdeConversation conversation, string command)
			{
				lock (Commands)
					Commands.Add(conversation.Topic + " " + command);
				return ExecuteResult.Processed;
			}
		}

		static void Change(string code, Action<DataSet> change)
		{
			var folder = Path.GetDirectoryName(Path.GetDirectoryName(Host.BatchFile(code)));
			var data = new BatchDataSet(new AppCommandContext());
			data.OpenBatchTable(folder, code + ".batch.bin", false);
			change(data);
			data.SaveBatchTable(folder, code + ".batch.bin");
			File.SetLastWriteTime(Host.BatchFile(code), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void LoadBatchesReloadsABatchWhoseFileChanged()
		{
			Change("QC3_SS1", data => data.Tables["Peak"].Rows.Find(new object[] { (short)0, (short)0, (short)1, (short)0 })["CalculatedConcentration"] = 9.0);
			Assert.Equal(8.0, (double)Grid[2, 4].Value, 6);
			Run(() =>
			{
				var client = new DdeClient("SuperCell", "SYSTEM");
				client.Connect();
				client.Execute("LOADBATCHES", 5000);
				client.Disconnect();
			});
			Assert.Equal(9.0, (double)Grid[2, 4].Value, 6);
			Assert.Equal(9.0, SuperDataSet.superDataSet.TablePeak.Rows.Find(new object[] { (short)0, (short)0, (short)1, (short)0 })["CalculatedConcentration"]);
			Assert.Equal("1001", SuperDataSet.SuperSelection.SampleNumber);
		}

		[Fact]
		public void FocusingADataCellNavigatesTheHostThatHasItsBatchOpen()
		{
			var host = new Host("QC4_SS1");
			try
			{
				// Anthracene is in QC3_SS1, which no host has open.
				Grid.Selection.Focus(new Position(2, 4), true);
				_form.ShowSample("1002");
				Grid.Selection.Focus(new Position(3, 4), true);
				// BbF (1) of QC4_SS1_1002: the file's batch 0 (1 in the super batch), sample 1, compound 1.
				Assert.Equal(new[] { "SYSTEM NAVIGATE 0,1,1" }, host.Commands);

				// The batch written again with a third sample (the file's sample 2), and added again.
				_form.AddBatches(new[] { TestBatches.Write(_root, "QC4_SS1", new TestBatches.Peak("QC4_SS1_1001", "BbF (1)", 2),
					new TestBatches.Peak("QC4_SS1_1002", "BbF (1)", 1), new TestBatches.Peak("QC4_SS1_1003", "BbF (1)", 3)) });
				_form.ShowSample("1003");
				Grid.Selection.Focus(new Position(3, 4), true);
				Assert.Equal("SYSTEM NAVIGATE 0,2,1", host.Commands.Last());
			}
			finally
			{
				host.Unregister();
			}
		}

		[Fact]
		public void SubstituteIstdSendsTheOldAndTheChosenIstd()
		{
			Change("QC4_SS1", data =>
			{
				foreach (DataRow row in data.Tables["TargetCompound"].Select("CompoundID=0"))
				{
					var istd = data.Tables["TargetCompound"].NewRow();
					istd.ItemArray = row.ItemArray;
					istd["CompoundID"] = (short)9;
					istd["CompoundName"] = "d12-Chrysene (C)";
					data.Tables["TargetCompound"].Rows.Add(istd);
				}
			});
			_form.LoadBatches();
			var host = new Host("QC4_SS1");
			try
			{
				Grid.Selection.Focus(new Position(3, 3), true);
				object[] choices = null;
				var timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += (s, e) =>
				{
					var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.AcceptButton != null);
					if (dialog != null)
					{
						timer.Dispose();
						choices = dialog.Controls.OfType<ComboBox>().Single().Items.Cast<object>().ToArray();
						dialog.AcceptButton.PerformClick();
					}
				};
				timer.Start();
				_form.MenuStripIstd.Items.Cast<ToolStripItem>().Single(i => i.Text == "Substitute ISTD...").PerformClick();
				Assert.Equal(new object[] { "d12-Chrysene (C)" }, choices);
				Assert.Equal(new[] { "SYSTEM NAVIGATE 0,0,1", "SYSTEM SUBSTITUTE_ISTD 0,9" }, host.Commands);
			}
			finally
			{
				host.Unregister();
			}
		}
	}
}
