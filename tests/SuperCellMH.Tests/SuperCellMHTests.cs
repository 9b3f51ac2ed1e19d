/*
 * Tests the add-in's DDE commands against a small in-process host window. MakeBatch writes a
 * two-sample batch to a new folder, and Host opens it and initializes the add-in, whose DDE
 * service name follows the opened batch. Every test runs on the single UI thread fed by UiQueue.
 * Exec sends a command from a client thread while that UI thread pumps messages, so the add-in's
 * handlers can run. A local DDE server registered under SuperCell records what the add-in sends
 * back after a substitution.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIUtils2;
using NDde;
using NDde.Client;
using NDde.Server;
using SuperCellMH;
using Xunit;

namespace SuperCellMH.Tests
{
	public class SuperCellMHTests
	{
		const string File = "X.batch.bin";

		// Mono runs every WindowsFormsSynchronizationContext.Send on the first thread that made one, so all tests
		// run on one UI thread, which the server hooks reach while the test pumps messages.
		static readonly BlockingCollection<Action> UiQueue = new();

		static SuperCellMHTests()
		{
			new Thread(() =>
			{
				// The context is made on this thread first, so this thread is the one that handles
				// the Send calls.
				SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
				foreach (var action in UiQueue.GetConsumingEnumerable())
					action();
			}) { IsBackground = true }.Start();
		}

		static void OnUiThread(Action test)
		{
			Exception error = null;
			using var done = new ManualResetEventSlim();
			UiQueue.Add(() =>
			{
				// The failure is kept and rethrown on the calling thread, with its original stack
				// trace.
				try { test(); }
				catch (Exception e) { error = e; }
				done.Set();
			});
			done.Wait();
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>
		/// Pumping lets DDE messages and timers of this thread run while it waits; after the time
		/// limit it returns without failing, and the assertions that follow decide.
		/// </summary>
		static void Pump(Func<bool> until, int ms = 10000)
		{
			var watch = Stopwatch.StartNew();
			while (!until() && watch.ElapsedMilliseconds < ms)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}

		// A DDE client call from another process, as SuperCell makes it.
		static void Exec(string service, string command)
		{
			Exception error = null;
			// The client runs on its own thread, because the server handles the command on this UI
			// thread, which must keep pumping.
			var thread = new Thread(() =>
			{
				try
				{
					var client = new DdeClient(service, "SYSTEM");
					client.Connect();
					client.Execute(command, 5000);
					client.Disconnect();
				}
				catch (Exception e) { error = e; }
			});
			thread.Start();
			Pump(() => !thread.IsAlive);
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		static void Add(DataTable table, string columns, params object[] values)
		{
			var row = table.NewRow();
			var names = columns.Split(',');
			for (int i = 0; i < names.Length; i++)
				row[names[i]] = values[i];
			table.Rows.Add(row);
		}

		/// <summary>Batch 1, samples 1 and 2, each with ISTDs 1 and 2 and targets 3 and 4 on ISTD 1; compound c has area 100*c
		/// and the calibration y = x.</summary>
		static string MakeBatch()
		{
			// The folder name has spaces and a non-ASCII character, so the paths passed to the
			// host and the service name contain both.
			var dir = Path.Combine(Path.GetTempPath(), "SuperCellMH.Tests", Guid.NewGuid().ToString("N") + " 25 °C");
			var data = new BatchDataSet(new AppCommandContext());
			for (short sample = 1; sample <= 2; sample++)
			{
				Add(data.Tables["Batch"], "BatchID,SampleID", (short)1, sample);
				for (short compound = 1; compound <= 4; compound++)
				{
					Add(data.Tables["TargetCompound"], "BatchID,SampleID,CompoundID,PrimaryHitPeakID,ISTDCompoundID",
						(short)1, sample, compound, (short)0, compound > 2 ? (short)1 : DBNull.Value);
					Add(data.Tables["Peak"], "BatchID,SampleID,CompoundID,PeakID,Area", (short)1, sample, compound, (short)0, 100.0 * compound);
					foreach (var level in new[] { 1.0, 2.0 })
						Add(data.Tables["Calibration"], "BatchID,SampleID,CompoundID,LevelName,LevelConcentration,LevelResponse,LevelEnable", (short)1, sample, compound, "L" + level, level, level, true);
				}
			}
			// The batch file ends up under dir/QuantResults, where the tests read it back.
			data.SaveBatchTable(dir, File);
			return dir;
		}

		/// <summary>The host's part, as the host example does it: main window, UI state, add-in, opened batch.</summary>
		sealed class Host : Form, IMainFrame, IUIState, IChromSpecPane, IDataNavigator
		{
			public readonly AddIn AddIn = new();
			public readonly List<string> Navigated = new();

			public Host(string dir)
			{
				StartPosition = FormStartPosition.Manual;
				// The window is shown before the add-in is initialized with it, and the batch is
				// opened afterwards.
				Show();
				AddIn.Initialize(this);
				_AppCommandContext.OpenBatch(dir, File);
			}

			public AppCommandContext _AppCommandContext { get; } = new();
			public IMainFrame MainFrame => this;
			public IChromSpecPane ChromSpecPane => this;
			public IDataNavigator _DataNavigator => this;
			public IBatchDataSet BatchDataSet => _AppCommandContext.BatchDataSet;
			public bool HasBatch => BatchDataSet != null;
			public string BatchDirectory => _AppCommandContext.BatchDirectory;
			public string BatchFileName => _AppCommandContext.BatchFileName;
			public void CloseMainForm() => Close();
			public bool ManualIntegrateMode { get; set; }
			public void EnterManualIntegrationMode() => ManualIntegrateMode = true;
			public void NavigateCompound(short batchId, short sampleId, short compoundId) => Navigated.Add(batchId + "," + sampleId + "," + compoundId);
			public DataSet Data => _AppCommandContext.BatchDataSet;
		}

		sealed class SuperCellServer() : DdeServer("SuperCell")
		{
			public readonly List<string> Commands = new();

			/// <summary>
			/// Records each execute as "topic command" and reports it as handled.
			/// </summary>
			protected override ExecuteResult OnExecute(DdeConversation conversation, string command)
			{
				Commands.Add(conversation.Topic + " " + command);
				return ExecuteResult.Processed;
			}
		}

		class Window : IWindow
		{
			public IntPtr Handle => IntPtr.Zero;
			public Point Location { get; set; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		[Fact]
		public void NavigateReachesTheNavigatorAndManualIntegration() => OnUiThread(() =>
		{
			using var host = new Host(MakeBatch());
			host.ManualIntegrateMode = false;
			// NAVIGATE takes batch, sample and compound IDs, passes them to the navigator and
			// switches on manual integration.
			Exec(host.AddIn.Service, "NAVIGATE 1,2,3");
			Assert.Equal(new[] { "1,2,3" }, host.Navigated);
			Assert.True(host.ManualIntegrateMode);
		});

		[Fact]
		public void CommandsWithTheWrongCountOfArgumentsChangeNothing() => OnUiThread(() =>
		{
			var dir = MakeBatch();
			using var host = new Host(dir);
			host.ManualIntegrateMode = false;
			string data = host.Data.GetXml(), file = System.IO.File.ReadAllText(Path.Combine(dir, "QuantResults", File));
			foreach (var command in new[] { "NAVIGATE 1,2", "NAVIGATE 1,2,3,4", "SUBSTITUTE_ISTD 1", "SUBSTITUTE_ISTD 1,2,3" })
				Exec(host.AddIn.Service, command);
			// The extra second of pumping lets any deferred work run before the batch and its file
			// are compared.
			Pump(() => false, 1000);
			Assert.Empty(host.Navigated);
			Assert.False(host.ManualIntegrateMode);
			Assert.False(host._AppCommandContext.IsBatchDirty);
			Assert.Equal(data, host.Data.GetXml());
			Assert.Equal(file, System.IO.File.ReadAllText(Path.Combine(dir, "QuantResults", File)));
		});

		[Fact]
		public void SubstituteIstdRetargetsQuantitatesSavesAndReloadsSuperCell() => OnUiThread(() =>
		{
			var superCell = new SuperCellServer();
			superCell.Register();
			try
			{
				var dir = MakeBatch();
				using var host = new Host(dir);
				Exec(host.AddIn.Service, "SUBSTITUTE_ISTD 1,2");
				Assert.Equal(4, host.Data.Tables["TargetCompound"].Select("ISTDCompoundID=2").Length);
				Assert.Empty(host.Data.Tables["TargetCompound"].Select("ISTDCompoundID=1"));
				// Sample 2, compound 3: area 300 over ISTD 2's area 200 gives 1.5, and the
				// calibration y = x gives 1.5.
				Assert.Equal(1.5, host.Data.Tables["Peak"].Rows.Find(new object[] { (short)1, (short)2, (short)3, (short)0 })["CalculatedConcentration"]);
				Assert.True(host._AppCommandContext.IsBatchDirty);
				// The save and the call to SuperCell follow later, once the UI thread pumps
				// messages.
				Assert.Empty(superCell.Commands);

				Pump(() => superCell.Commands.Count > 0);
				Assert.Equal(new[] { "SYSTEM LOADBATCHES" }, superCell.Commands);
				Assert.False(host._AppCommandContext.IsBatchDirty);
				var saved = new BatchDataSet(new AppCommandContext());
				// Reading the batch from disk shows that the new ISTD was saved.
				saved.OpenBatchTable(dir, File, true);
				Assert.Equal(4, saved.Tables["TargetCompound"].Select("ISTDCompoundID=2").Length);
			}
			finally
			{
				superCell.Unregister();
			}
		});

		[Fact]
		public void CloseMarksTheBatchCleanAndCloses() => OnUiThread(() =>
		{
			using var host = new Host(MakeBatch());
			bool closed = false;
			host.Closed += (sender, e) => closed = true;
			host._AppCommandContext.SetBatchDirty(0, true);
			// CLOSE clears the dirty flag before closing.
			Exec(host.AddIn.Service, "CLOSE");
			Assert.False(host._AppCommandContext.IsBatchDirty);
			Assert.True(closed);
		});

		[Fact]
		public void WindowPlacementRules() => OnUiThread(() =>
		{
			// A window counts as small when it is under 100 wide or under 30 high.
			Assert.True(AddIn.IsSmallWindow(Size.Empty));
			Assert.True(AddIn.IsSmallWindow(new Size(99, 500)));
			Assert.True(AddIn.IsSmallWindow(new Size(500, 29)));
			Assert.False(AddIn.IsSmallWindow(new Size(100, 30)));

			var area = Screen.GetWorkingArea(Point.Empty);
			var window = new Window { Location = new Point(area.X - 10, area.Y - 10), Width = 300, Height = 200 };
			AddIn.EnsureOnDesktop(window);
			// A window 10 px past the left and top edges keeps its place.
			Assert.Equal(new Point(area.X - 10, area.Y - 10), window.Location);
			window.Location = new Point(area.X - 11, area.Y - 50);
			AddIn.EnsureOnDesktop(window);
			// At 11 px and 50 px past, both coordinates go back to the working area's corner.
			Assert.Equal(area.Location, window.Location);
			window.Location = new Point(area.Right - 99, area.Bottom - 99);
			AddIn.EnsureOnDesktop(window);
			// A window that overhangs the right and bottom is moved until its edges meet the
			// area's edges, and its size stays the same.
			Assert.Equal(new Point(area.Right - 300, area.Bottom - 200), window.Location);
			Assert.Equal(new Size(300, 200), new Size(window.Width, window.Height));
		});

		[Fact]
		public void ServiceNameFollowsEachOpenedBatch() => OnUiThread(() =>
		{
			string first = MakeBatch(), second = MakeBatch();
			using var host = new Host(first);
			Assert.Equal("SuperCellMH " + Path.Combine(first, "QuantResults", File), host.AddIn.Service);
			host._AppCommandContext.OpenBatch(second, File);
			Assert.Equal("SuperCellMH " + Path.Combine(second, "QuantResults", File), host.AddIn.Service);
			// After a new batch is opened, the old service name is no longer registered, so
			// connecting to it throws.
			Assert.Throws<DdeException>(() => new DdeClient("SuperCellMH " + Path.Combine(first, "QuantResults", File), "SYSTEM").Connect());
			Exec(host.AddIn.Service, "NAVIGATE 1,1,2");
			Assert.Equal(new[] { "1,1,2" }, host.Navigated);
		});
	}
}
