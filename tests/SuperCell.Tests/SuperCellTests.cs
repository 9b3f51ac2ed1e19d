/*
 * Checks program start-up and some helpers used by the super-batch code. The start-up test runs
 * the real entry point, reads the main window from inside its message loop with a one-shot timer,
 * closes it, and only asserts after the loop returns. The licensing test plants device files in
 * copied data folders and keeps re-arming the timer to collect and close every license form that
 * FindFiles shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SuperCell;
using Xunit;

namespace SuperCell.Tests
{
	public class SuperCellTests
	{
		// Runs action on the first tick of a timer started now; its ticks also run inside a modal loop.
		static void OnNextTick(Action action)
		{
			var timer = new Timer { Interval = 200 };
			// The timer is stopped before the action runs, so the action runs once even if it
			// opens a modal window that keeps pumping ticks.
			timer.Tick += (s, e) => { timer.Stop(); timer.Dispose(); action(); };
			timer.Start();
		}

		[Fact]
		public void ProgramStartBuildsMainFormWithGridAndStatus()
		{
			MainForm form = null;
			string status = null, review = null, quickBarColumns = null;
			bool gridOnPanel = false;
			OnNextTick(() =>
			{
				form = MainForm.Mainform;
				status = form.sslModified.Text;
				review = form.MainMenuStrip.Items.Contains(form.reviewToolStripMenuItem) ? form.reviewToolStripMenuItem.Text : null;
				gridOnPanel = form.SuperGrid.Parent is Panel && form.SuperGrid.FindForm() == form;
				var quickBar = form.Controls.OfType<DataGridView>().Single();
				quickBarColumns = string.Join(",", quickBar.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
				form.Close();
			});
			// The entry point runs the message loop until the form is closed, and the timer's tick
			// fires inside that loop.
			typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

			Assert.NotNull(form);
			Assert.Equal("Saved", status);
			Assert.Equal("Review", review);
			Assert.True(gridOnPanel);
			Assert.Equal("QuickBarCompound,QuickBarAmount", quickBarColumns);
		}

		[Fact]
		public void CombinationsEnumerateKSubsetsWithoutRepetition()
		{
			var items = new[] { "a", "b", "c", "d" };
			var pairs = new Combinations<string>(items, 2, GenerateOption.WithoutRepetition);
			Assert.Equal(4, pairs.UpperIndex);
			Assert.Equal(new[] { "ab", "ac", "ad", "bc", "bd", "cd" }, pairs.Select(c => string.Concat(c)));
			// For four items, three of them can be chosen in 4 ways.
			Assert.Equal(4, new Combinations<string>(items, 3, GenerateOption.WithoutRepetition).Count());
			Assert.Equal(new[] { "abcd" }, new Combinations<string>(items, 4, GenerateOption.WithoutRepetition).Select(c => string.Concat(c)));
			// Asking for more items than there are yields no combinations.
			Assert.Empty(new Combinations<string>(items, 5, GenerateOption.WithoutRepetition));
		}

		[Theory]
		[InlineData(1234.5678, 4, 1235)]
		[InlineData(0.012345, 2, 0.012)]
		[InlineData(2.5, 1, 3)]
		[InlineData(-98.76, 2, -99)]
		[InlineData(123456, 2, 120000)]
		[InlineData(0, 3, 0)]
		public void SetSigFigsRoundsToSignificantDigits(double value, int digits, double expected)
		{
			Assert.Equal(expected, new CellDataFile(0).SetSigFigs(value, digits));
		}

		[Fact]
		public void UnlicensedSerialsBlockEveryDataFolder()
		{
			var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var data = DataFilesTests.Copy("DataFiles", root);
			foreach (var folder in new[] { "QC3_SS1_12345.D", "QC3_SS1_12345_10.D" })
			{
				Directory.CreateDirectory(Path.Combine(data, folder, "AcqData"));
				File.WriteAllText(Path.Combine(data, folder, "AcqData", "Devices.xml"),
					"<Devices><Device><Name>5977B MSD</Name><SerialNumber>US99990001</SerialNumber></Device></Devices>");
			}
			Settings1.Default.MethodFolder = DataFilesTests.Copy("Methods", root);
			// The data is listed once before the devices are checked.
			DataFilesTests.ListDataFiles(data); // an earlier listing

			var messages = new List<string>();
			Action closeLicenseForm = null;
			// Each call closes the license form if one is open, keeps its label text, and arms the
			// next tick, so every form FindFiles shows gets closed.
			closeLicenseForm = () =>
			{
				var form = Application.OpenForms.OfType<LicenseForm>().FirstOrDefault();
				if (form != null)
				{
					messages.Add(form.Controls.OfType<Label>().Single().Text);
					form.Close();
				}
				OnNextTick(closeLicenseForm);
			};
			OnNextTick(closeLicenseForm);
			FindFiles.Execute(data);
			// Stops the chain, so the last tick armed does nothing.
			closeLicenseForm = () => { };

			Assert.Equal(2, messages.Count);
			// One message names the planted serial and the other names another serial from the
			// copied data.
			Assert.Contains("US20451012", messages.Single(m => !m.Contains("US99990001")));
			Assert.All(messages, m => Assert.Contains("not licensed", m));
			Assert.Empty(FindFiles.Files.Rows);
			Directory.Delete(root, true);
		}
	}
}
