using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanraren.Utils;
using Microsoft.VisualBasic;

namespace SuperCell
{
	/// <summary>
	/// The main window: the SuperGrid of the chosen sample, the quick compound bar beside it and
	/// the status of the super batch.
	/// </summary>
	public partial class MainForm : Form
	{
		/// <summary>
		/// The open main window.
		/// </summary>
		public static MainForm Mainform;

		/// <summary>
		/// XML file of the inspection-method map (InspectionMethodDataSet), in the user's
		/// application data unless set otherwise.
		/// </summary>
		public static string InspectionMethodMapFile = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			typeof(MainForm).Assembly.GetName().Name, "InspectionMethodMap.xml");

		public static readonly string UserName = Environment.UserName;
		public static readonly string DomainAndUsername = Environment.UserDomainName + "\\" + Environment.UserName;

		public SuperGrid SuperGrid;

		/// <summary>
		/// The super batch file; added batches are kept by their path relative to its folder.
		/// </summary>
		public string FileName;

		const string Filter = "Super batch (*.zip)|*.zip";

		public MainForm(string[] args)
		{
			Mainform = this;
			InitializeComponent();
			Text = Application.ProductName;
			SuperGrid = new SuperGrid(pnGrid);
			RegisterDdeServer();
			dgvDataFiles.DataSource = FindFiles.Files;
			if (args.Length > 0)
				OpenSuperBatch(args[0]);
		}

		/// <summary>
		/// Starts an empty super batch that Save writes to fileName.
		/// </summary>
		public void NewSuperBatch(string fileName)
		{
			var superDataSet = new SuperDataSet();
			superDataSet.Upgrade();
			superDataSet.Calculate();
			ShowSuperBatch(fileName);
		}

		public void OpenSuperBatch(string fileName)
		{
			var superDataSet = new SuperDataSet { DataSet = ZipDataSet.ReadFromZip(fileName) };
			superDataSet.TableShortcuts();
			superDataSet.Upgrade();
			superDataSet.Calculate();
			ShowSuperBatch(fileName);
		}

		void ShowSuperBatch(string fileName)
		{
			FileName = fileName;
			_fileBatches.Clear();
			tbDataFolder.Text = Path.GetDirectoryName(Path.GetFullPath(fileName));
			Text = Application.ProductName + " - " + fileName;
			addBatchesToolStripMenuItem.Enabled = saveToolStripMenuItem.Enabled = saveAsToolStripMenuItem.Enabled = true;
			importFromLimsToolStripMenuItem.Enabled = exportToExcelToolStripMenuItem.Enabled = true;
			// The LIMS export writes the focused cell's sample; it is enabled once a data cell has the focus.
			exportToLimsToolStripMenuItem.Enabled = SuperDataSet.SuperSelection.Cell != null;
			SuperDataSet.Modified = false;
			ShowErr();
			ShowSamples();
		}

		/// <summary>
		/// Adds (or reloads) the *.batch.bin files, then recalculates the super batch.
		/// </summary>
		public void AddBatches(IEnumerable<string> batchFiles)
		{
			var folder = Path.GetDirectoryName(Path.GetFullPath(FileName));
			var folderUri = new Uri(folder + Path.DirectorySeparatorChar);
			_fileBatches.Clear();
			foreach (var file in batchFiles)
			{
				var relative = Uri.UnescapeDataString(folderUri.MakeRelativeUri(new Uri(Path.GetFullPath(file))).ToString());
				SuperDataSet.superDataSet.AddBatch(folder, relative.Replace('/', Path.DirectorySeparatorChar));
			}
			SuperDataSet.superDataSet.Calculate();
			ShowErr();
			ShowSamples();
		}

		public void SaveSuperBatch(string fileName)
		{
			// WriteAsZip creates a new archive, which fails on an existing file.
			File.Delete(fileName);
			SuperDataSet.superDataSet.DataSet.WriteAsZip(fileName);
			FileName = fileName;
			Text = Application.ProductName + " - " + fileName;
			SuperDataSet.Modified = false;
		}

		void ShowErr()
		{
			if (SuperDataSet.superDataSet.Err != "")
				MessageBox.Show(this, SuperDataSet.superDataSet.Err, Application.ProductName);
		}

		void ShowSamples()
		{
			var samples = SuperDataSet.superDataSet.SuperCategory.SampleNumbers;
			cbSample.Items.Clear();
			cbSample.Items.AddRange(samples.ToArray());
			ShowSample(samples.Contains(SuperDataSet.SuperSelection.SampleNumber) ? SuperDataSet.SuperSelection.SampleNumber : samples.FirstOrDefault() ?? "");
		}

		/// <summary>
		/// Fills the grid and the quick compound bar for that sample.
		/// </summary>
		public void ShowSample(string sampleNumber)
		{
			SuperDataSet.SuperSelection.SampleNumber = sampleNumber;
			cbSample.SelectedItem = sampleNumber;
			SuperGrid.Selection.Focus(SourceGrid.Position.Empty, true);
			SuperGrid.LoadDataSet(SuperDataSet.superDataSet);
			UpdateQuickJumpBar();
		}

		/// <summary>
		/// Asks to save unsaved changes; false when the user cancels.
		/// </summary>
		bool AskSave()
		{
			if (!SuperDataSet.Modified)
				return true;
			var answer = MessageBox.Show(this, "Save the changes of the super batch?", Application.ProductName, MessageBoxButtons.YesNoCancel);
			if (answer == DialogResult.Yes)
				SaveSuperBatch(FileName);
			return answer != DialogResult.Cancel;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			e.Cancel = !AskSave();
			base.OnFormClosing(e);
		}

		void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new SaveFileDialog { Filter = Filter, Title = "New super batch" };
			if (AskSave() && dialog.ShowDialog(this) == DialogResult.OK)
				NewSuperBatch(dialog.FileName);
		}

		void openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new OpenFileDialog { Filter = Filter };
			if (AskSave() && dialog.ShowDialog(this) == DialogResult.OK)
				OpenSuperBatch(dialog.FileName);
		}

		void addBatchesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new OpenFileDialog { Filter = "Batch (*.batch.bin)|*.batch.bin", Multiselect = true, InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(FileName)) };
			if (dialog.ShowDialog(this) == DialogResult.OK)
				AddBatches(dialog.FileNames);
		}

		void saveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveSuperBatch(FileName);
		}

		void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new SaveFileDialog { Filter = Filter, FileName = FileName };
			if (dialog.ShowDialog(this) == DialogResult.OK)
				SaveSuperBatch(dialog.FileName);
		}

		void cbSample_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbSample.SelectedItem is string sample && sample != SuperDataSet.SuperSelection.SampleNumber)
				ShowSample(sample);
		}

		void dgvQuickBar_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0)
				SuperGrid.Selection.Focus(new SourceGrid.Position((int)dgvQuickBar.Rows[e.RowIndex].Tag, 1), true);
		}

		void acceptToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetStateSelectedPeaks(CellPeakState.Accepted);
		}

		void rejectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetStateSelectedPeaks(CellPeakState.Rejected);
		}

		void defaultToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetStateSelectedPeaks(CellPeakState.Default);
		}

		void acceptExclusivelyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.AcceptExclusiveSelection();
		}

		void rejectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetStateAllPeaksInSelectedCompounds(CellPeakState.Rejected);
		}

		void excludeFromSumToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetCompoundStateSelection(CellCompoundSumState.Excluded);
		}

		void includeInSumToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetCompoundStateSelection(CellCompoundSumState.Default);
		}

		/// <summary>
		/// An empty answer (also Cancel) keeps the comment; the result cell's editor can clear it.
		/// </summary>
		void commentToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var comment = Interaction.InputBox("Comment", Application.ProductName);
			if (comment != "")
				SuperGrid.SetResultComment(comment);
		}

		void overruleToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var current = SuperGrid.GetOverruleConcentration();
			var text = Interaction.InputBox("Overrule concentration", Application.ProductName, current >= 0 ? current.ToString() : "");
			if (double.TryParse(text, out var value) && value >= 0)
			{
				SuperGrid.SetOverruleConcentration(value);
				UpdateQuickJumpBar();
			}
		}

		void removeOverruleToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SuperGrid.SetOverruleConcentration(-1);
			UpdateQuickJumpBar();
		}

		/// <summary>
		/// Makes the quick bar row of that compound the current one; a name not in the bar changes
		/// nothing.
		/// </summary>
		public void SelectQuickCompound(string compoundName)
		{
			foreach (DataGridViewRow row in dgvQuickBar.Rows)
			{
				if (string.Equals(row.Cells["QuickBarCompound"].Value as string, compoundName))
				{
					dgvQuickBar.CurrentCell = row.Cells["QuickBarCompound"];
					return;
				}
			}
		}

		/// <summary>
		/// Refills the quick compound bar from the grid, so amounts follow review changes.
		/// </summary>
		public void UpdateQuickJumpBar()
		{
			SuperGrid.FillQuickCompoundBar(dgvQuickBar);
		}
	}
}
