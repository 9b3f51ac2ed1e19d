using System;
using System.IO;
using System.Windows.Forms;

namespace SuperCell
{
	public partial class MainForm
	{
		/// <summary>
		/// Reads the specification limits, then reloads the shown sample so its results use them.
		/// </summary>
		void importFromLimsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			LimsImport.Execute(Settings1.Default.LimsImportFolder);
			ShowSample(SuperDataSet.SuperSelection.SampleNumber);
		}

		/// <summary>
		/// Writes the shown sample's results to &lt;sample&gt;.csv in the LIMS export folder, unless
		/// a result above its specification limit has no comment.
		/// </summary>
		void exportToLimsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var codes = SuperGrid.GetResultCodesAboveLimitButWithoutComment();
			if (codes.Count > 0)
			{
				MessageBox.Show(this, "Results above the specification limit need a comment:\r\n" + string.Join(", ", codes), Application.ProductName);
				return;
			}
			var export = new LimsExport();
			SuperGrid.ExportToLimsResults(export.TableResults);
			export.Write(Path.Combine(Settings1.Default.LimsExportFolder, SuperDataSet.SuperSelection.SampleNumber + ".csv"));
		}

		void exportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new SaveFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx", FileName = SuperDataSet.SuperSelection.SampleNumber + ".xlsx" };
			if (dialog.ShowDialog(this) == DialogResult.OK)
				SuperGrid.ExportToExcel(dialog.FileName);
		}

		void optionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new FormOptions();
			if (dialog.ShowDialog(this) == DialogResult.OK && FileName != null)
				ShowSample(SuperDataSet.SuperSelection.SampleNumber);
		}

		void inspectionMethodsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The dialog's OK writes the map there, which fails while the folder is missing.
			Directory.CreateDirectory(Path.GetDirectoryName(InspectionMethodMapFile));
			using var dialog = new FormInspMeth();
			dialog.ShowDialog(this);
		}

		void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using var dialog = new About();
			dialog.ShowDialog(this);
		}
	}
}
