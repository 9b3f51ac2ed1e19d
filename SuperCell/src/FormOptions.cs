/*
 * Options dialog that copies the persisted Settings1.Default values into its controls on Load, and
 * writes them back and saves only when OK is clicked, so Cancel or closing the window discards
 * edits. Four browse buttons share one FolderBrowserDialog, each seeding it from and writing back
 * to its own folder text box.
 */
using System;
using System.Windows.Forms;

namespace SuperCell
{
    public partial class FormOptions : Form
    {
        public FormOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text settings are trimmed on load and again on save. Each numeric setting must lie
        /// within its control's range, since NumericUpDown rejects a Value outside
        /// Minimum..Maximum: 0 to 60000 for the wait time and the default 0 to 100 for the
        /// detection limit, whose designer sets no bounds.
        /// </summary>
        void FormOptionsLoad(object sender, EventArgs e)
        {
            tbArchive.Text = Settings1.Default.ArchiveFolder.Trim();
            tbLimsExport.Text = Settings1.Default.LimsExportFolder.Trim();
            tbLimsImport.Text = Settings1.Default.LimsImportFolder.Trim();
            tbMethods.Text = Settings1.Default.MethodFolder.Trim();
            cbDiluteDetectionLimit.Checked = Settings1.Default.DiluteDetectionLimit;
            cbQualifierCurve.Checked = Settings1.Default.QualiferCurve;
            nupDetectionLimit.Value = (decimal)Settings1.Default.DetectionLimit;
            cbFlagOutOfCalibrationPeaks.Checked = Settings1.Default.FlagOutOfCalibration;
            cbUseQuantMyWay.Checked = Settings1.Default.UseQuantMyWay;
            nuCreateBatchWaitTime.Value = Settings1.Default.CreateBatchWaitTime;
            cbPostArchiveDeleteFiles.Checked = Settings1.Default.PostArchiveDeleteFiles;
        }

        /// <summary>
        /// Save persists all eleven values at once; nothing reaches Settings1 before this point.
        /// </summary>
        void BtOkClick(object sender, EventArgs e)
        {
            Settings1.Default.ArchiveFolder = tbArchive.Text.Trim();
            Settings1.Default.LimsExportFolder = tbLimsExport.Text.Trim();
            Settings1.Default.LimsImportFolder = tbLimsImport.Text.Trim();
            Settings1.Default.MethodFolder = tbMethods.Text.Trim();
            Settings1.Default.DiluteDetectionLimit = cbDiluteDetectionLimit.Checked;
            Settings1.Default.QualiferCurve = cbQualifierCurve.Checked;
            Settings1.Default.DetectionLimit = (double)nupDetectionLimit.Value;
            Settings1.Default.FlagOutOfCalibration = cbFlagOutOfCalibrationPeaks.Checked;
            Settings1.Default.UseQuantMyWay = cbUseQuantMyWay.Checked;
            Settings1.Default.CreateBatchWaitTime = (int)nuCreateBatchWaitTime.Value;
            Settings1.Default.PostArchiveDeleteFiles = cbPostArchiveDeleteFiles.Checked;
            Settings1.Default.Save();

        }

        /// <summary>
        /// The shared dialog opens at the current text box path; only an OK choice replaces the
        /// text, and nothing is saved until OK on the options form.
        /// </summary>
        private void btFolderMethods_Click(object sender, EventArgs e)
        {
            folderBrowser.SelectedPath = tbMethods.Text;
            // Description is reset on every use because the same dialog serves all four folders.
            folderBrowser.Description = "Select folder with methods";
            if (folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                tbMethods.Text = folderBrowser.SelectedPath;
            }
        }

        private void btFolderLIMSImport_Click(object sender, EventArgs e)
        {
            folderBrowser.SelectedPath = tbLimsImport.Text;
            folderBrowser.Description = "Select folder with data from LIMS";
            if (folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                tbLimsImport.Text = folderBrowser.SelectedPath;
            }
        }

        private void btFolderLIMSExport_Click(object sender, EventArgs e)
        {
            folderBrowser.SelectedPath = tbLimsExport.Text;
            folderBrowser.Description = "Select folder with results for LIMS";
            if (folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                tbLimsExport.Text = folderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// Same pattern as the other browse handlers, for the archive folder.
        /// </summary>
        private void BtFolderArchive_Click(object sender, EventArgs e)
        {
            folderBrowser.SelectedPath = tbArchive.Text;
            folderBrowser.Description = "Select archive folder";
            if (folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                tbArchive.Text = folderBrowser.SelectedPath;
            }
        }
    }
}
