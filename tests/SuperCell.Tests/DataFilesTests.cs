/*
 * Each test gets a fresh temp copy of tests/data's DataFiles and Methods folders, with
 * Settings1.MethodFolder pointed at the copy, and Dispose deletes it. Copy, QuantConsoleDomain and
 * ListDataFiles are shared with CreateBatchesTests; Answering answers the modal prompts that
 * ownership changes raise. The tests cover the order in which a folder's serial number is looked
 * up, taking and releasing a folder through its supercell.ini, and CreateMhBatch run in a separate
 * domain whose results come back through AppDomain data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace SuperCell.Tests
{
	/// <summary>
	/// FindFiles and CreateMhBatch over a copy of tests/data. The licence check refuses every
	/// instrument, so FindFiles.Execute lists none of its folders: the tests begin behind the check.
	/// </summary>
	public class DataFilesTests : IDisposable
	{
		/// <summary>
		/// Four levels up from the test binaries is taken as the repository root, from which
		/// tests/data and the console's output folder are found.
		/// </summary>
		static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		readonly string _data;

		public DataFilesTests()
		{
			_data = Copy("DataFiles", _root);
			Settings1.Default.MethodFolder = Copy("Methods", _root);
		}

		public void Dispose() => Directory.Delete(_root, true);

		// Copies tests/data/name to root/name.
		internal static string Copy(string name, string root)
		{
			string from = Path.Combine(Repo, "tests", "data", name), to = Path.Combine(root, name);
			foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				// file.Substring(from.Length) is the path below from with its leading separator,
				// e.g. from ".../data/Methods" and file ".../data/Methods/QC3_SS1.m/x" give
				// "/QC3_SS1.m/x", appended to to; File.Copy throws if the target already exists.
				Directory.CreateDirectory(Path.GetDirectoryName(to + file.Substring(from.Length)));
				File.Copy(file, to + file.Substring(from.Length));
			}
			return to;
		}

		// Program.MassHunterPath reads appSettings, which Mono reads once per domain: a new domain whose
		// config names the console stand-in's folder.
		internal static AppDomain QuantConsoleDomain(string root)
		{
			string config = Path.Combine(root, "quant.config");
			File.WriteAllText(config, "<configuration><appSettings><add key=\"MassHunterPath\" value=\"" +
				Path.Combine(Repo, "stubs", "QuantConsole", "out") + "\" /></appSettings></configuration>");
			// ApplicationBase stays the test folder, so the new domain loads the same assemblies
			// and only the configuration differs.
			return AppDomain.CreateDomain("quant", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
		}

		// Calls call while a timer clicks the button named answer on every modal form it finds;
		// returns the number of forms answered.
		static int Answering(string answer, Action call)
		{
			var answered = new HashSet<Form>();
			// A Windows Forms timer ticks only while messages are pumped, which the modal loop of
			// a prompt opened by call does on this thread.
			using var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				// answered.Add is false for a form already handled, so each modal form is clicked
				// once; ToList copies the list before clicking closes forms, and Single throws
				// unless the form has exactly one button with that text.
				foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToList())
					form.Controls.OfType<Button>().Single(b => b.Text == answer).PerformClick();
			};
			timer.Start();
			call();
			// Every modal form that appeared is counted, so 1 means exactly one prompt.
			return answered.Count;
		}

		// Puts the rows into FindFiles.Files that Execute lists for the data's folders once their
		// instrument passes the licence check, batch numbers by sample; returns them.
		internal static List<DataRow> ListDataFiles(string data)
		{
			// The table is static and shared by all tests and by the super batch code, so it is
			// cleared first.
			FindFiles.Files.Clear();
			var samples = new List<string>();
			// Folders are taken in name order so the batch numbers are stable.
			foreach (var folder in Directory.GetDirectories(data, "*.D").OrderBy(f => f))
			{
				var parser = new FileNameParser(Path.GetFileName(folder));
				if (!samples.Contains(parser.SampleNumber))
					samples.Add(parser.SampleNumber);
				DataRow dr = FindFiles.Files.NewRow();
				dr["FilePath"] = data;
				dr["FileName"] = Path.GetFileName(folder);
				dr["SampleNumber"] = parser.SampleNumber;
				dr["Separation"] = parser.Separation;
				dr["CompoundSet"] = parser.CompoundSet;
				dr["DilutionGroup"] = parser.DilutionGroup;
				// Batch is the 1-based position of the folder's sample among the samples seen so
				// far: folders of samples S1, S1, S2, in that order, get batches 1, 1, 2.
				dr["Batch"] = samples.Count;
				// The proposed batch file and method are derived from the row, so these lines must
				// come after the parsed fields are set.
				dr["BatchName"] = Path.GetFileName(FindFiles.GetProposedBatchFile(dr));
				dr["Method"] = Path.GetFileName(FindFiles.GetProposedMethod(dr));
				dr["Include"] = false;
				dr["Owner"] = string.Empty;
				FindFiles.Files.Rows.Add(dr);
			}
			return FindFiles.Files.Rows.Cast<DataRow>().ToList();
		}

		[Fact]
		public void SerialNumberComesFromDevicesXmlThenPrePostIniThenInstrumentConfig()
		{
			void Write(string file, string text)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(_root, "X.D", file)));
				File.WriteAllText(Path.Combine(_root, "X.D", file), text);
			}
			string Devices(string msdSerial) => "<Devices><Device><Name>GC</Name><SerialNumber>CN11111111</SerialNumber></Device>" +
				$"<Device><Name>5977B MSD</Name><SerialNumber>{msdSerial}</SerialNumber></Device></Devices>";

			Write("ACQ.M/RapidControl.InstrumentConfig.xml", "<?xml version=\"1.0\"?>\r\n<Config><Value>&lt;strSerialNumber&gt;SG33333333&lt;/strSerialNumber&gt;</Value></Config>");
			Write("PRE_POST.INI", "[PrePost]\r\nSerial_N=DE22222222\r\n");
			Write("AcqData/Devices.xml", Devices("US44444444"));
			// Of the devices, the 5977B MSD's serial is taken, not the GC's.
			Assert.Equal("US44444444", FindFiles.FindSerialNumber(_root, "X.D"));
			// With an empty MSD serial, the search falls through to PRE_POST.INI.
			Write("AcqData/Devices.xml", Devices(""));
			Assert.Equal("DE22222222", FindFiles.FindSerialNumber(_root, "X.D"));
			// With the key written serial_n and a shorter value, PRE_POST.INI no longer gives the
			// serial, so the instrument config's escaped value is used.
			Write("PRE_POST.INI", "[PrePost]\r\nserial_n=DE2\r\n");
			Assert.Equal("SG33333333", FindFiles.FindSerialNumber(_root, "X.D"));
			// A plain strSerialNumber element in the instrument config is read as well.
			Write("ACQ.M/RapidControl.InstrumentConfig.xml", "<?xml version=\"1.0\"?>\r\n<strSerialNumber>SG55555555</strSerialNumber>");
			Assert.Equal("SG55555555", FindFiles.FindSerialNumber(_root, "X.D"));
		}

		[Fact]
		public void OwnerIsTakenReleasedAndAnotherUsersFolderPrompts()
		{
			DataRow row = ListDataFiles(_data)[0];
			string ini = Path.Combine(_data, (string)row["FileName"], "supercell.ini");
			FindFiles.SetOwner(row);
			FindFiles.RefreshOwner();
			Assert.Equal(MainForm.DomainAndUsername, row["Owner"]);
			Assert.True(FindFiles.IsOwnedByMe(row));
			Assert.Contains("Owner=" + MainForm.DomainAndUsername, File.ReadAllLines(ini));
			FindFiles.Release(row);
			FindFiles.RefreshOwner(row);
			Assert.Equal("", row["Owner"]);
			Assert.False(FindFiles.IsOwnedByMe(row));

			File.WriteAllText(ini, "[Main]\r\nOwner=LAB\\other\r\n");
			MainForm.Mainform = null; // the prompt's owner; another test's window may be disposed
			// The flag is static and keeps the result of earlier calls, so it is reset first.
			FindFiles.SetOwnerCancelled = false;
			// A folder owned by another user makes SetOwner ask once; No keeps the other owner and
			// leaves the cancelled flag unset.
			Assert.Equal(1, Answering("No", () => FindFiles.SetOwner(row)));
			Assert.Equal("LAB\\other", FindFiles.GetOwner(row));
			Assert.False(FindFiles.SetOwnerCancelled);
			// Release also asks on a folder owned by someone else; Cancel keeps the owner and sets
			// SetOwnerCancelled.
			Assert.Equal(1, Answering("Cancel", () => FindFiles.Release(row)));
			Assert.Equal("LAB\\other", FindFiles.GetOwner(row));
			Assert.True(FindFiles.SetOwnerCancelled);
			// Yes takes the folder over.
			Assert.Equal(1, Answering("Yes", () => FindFiles.SetOwner(row)));
			FindFiles.RefreshOwner();
			Assert.Equal(MainForm.DomainAndUsername, row["Owner"]);
		}

		// CreateMhBatch runs in the console stand-in's domain.
		[Serializable]
		sealed class BatchRun(string methodFolder, object[] row, string[] files)
		{
			public void Run()
			{
				Settings1.Default.MethodFolder = methodFolder;
				// The row arrives as its ItemArray and is rebuilt on this domain's own
				// FindFiles.Files, which has the same columns.
				DataRow datarow = FindFiles.Files.NewRow();
				datarow.ItemArray = row;
				// The 9 becomes part of the script's name, supercell-9.quant.script, read back at
				// the end of the test.
				CreateMhBatch.Execute(9, datarow, files.ToList());
				// The results folder is listed right after Execute returns and before the wait, so
				// the old files of this batch must already be gone by then.
				var results = Directory.GetFiles(Path.Combine((string)datarow["FilePath"], "QuantResults"));
				// Waits up to 600 times 100 ms, a minute, for CreateMhBatch.Count to reach zero.
				for (int i = 0; i < 600 && CreateMhBatch.Count > 0; i++)
					Thread.Sleep(100);
				AppDomain.CurrentDomain.SetData("results", results);
				AppDomain.CurrentDomain.SetData("count", CreateMhBatch.Count);
			}
		}

		[Fact]
		public void CreateMhBatchWritesScriptDeletesOldFilesAndItsBatchLoads()
		{
			DataRow row = ListDataFiles(_data)[0];
			// The files of the same batch, in FileName order, as ListDataFiles numbered them.
			var files = FindFiles.Files.Select("Batch=" + row["Batch"], "FileName").Select(r => (string)r["FileName"]).ToArray();
			string name = (string)row["BatchName"], results = Path.Combine(_data, "QuantResults");
			Directory.CreateDirectory(results);
			File.WriteAllText(Path.Combine(results, name), "old");
			// An old batch and audit file with this batch's name must be deleted; other.batch.bin
			// must be kept.
			File.WriteAllText(Path.Combine(results, name.Replace(".batch.bin", ".audit.xml")), "old");
			File.WriteAllText(Path.Combine(results, "other.batch.bin"), "other");

			var domain = QuantConsoleDomain(_root);
			domain.DoCallBack(new BatchRun(Settings1.Default.MethodFolder, row.ItemArray, files).Run);
			Assert.Equal(new[] { Path.Combine(results, "other.batch.bin") }, domain.GetData("results"));
			Assert.Equal(0, domain.GetData("count"));
			AppDomain.Unload(domain);

			var script = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "supercell-9.quant.script"));
			Assert.Contains($"string DataPath=@\"{_data}\";", script);
			Assert.Contains($"string BatchFileName=@\"{name}\";", script);
			// The data files are joined with commas into one verbatim string that the script
			// splits back, each a full path under the data folder.
			Assert.Contains($"string[] DataFiles = @\"{string.Join(",", files.Select(f => Path.Combine(_data, f)))}\".Split(',');", script);
			Assert.Contains($"string Method = @\"{Path.Combine(Settings1.Default.MethodFolder, "QC3_SS1.m")}\";", script);

			var set = new SuperDataSet();
			// The flag is static, so its value is restored after AddBatch.
			bool modified = SuperDataSet.Fmodified;
			SuperDataSet.Fmodified = true; // AddBatch sets Modified, which shows it in the main window
			set.AddBatch(_data, Path.Combine("QuantResults", name));
			SuperDataSet.Fmodified = modified;
			// The batch written by the console loads back with one TableBatch row per data file,
			// in the same order.
			Assert.Equal(files, set.TableBatch.Rows.Cast<DataRow>().Select(r => (string)r["DataFileName"]));
			Assert.NotEmpty(set.TablePeak.Rows);
		}
	}
}
