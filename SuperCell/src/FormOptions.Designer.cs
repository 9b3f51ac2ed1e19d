namespace SuperCell
{
    partial class FormOptions
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.tbMethods = new System.Windows.Forms.TextBox();
            this.lbMethods = new System.Windows.Forms.Label();
            this.lbLimsImport = new System.Windows.Forms.Label();
            this.tbLimsImport = new System.Windows.Forms.TextBox();
            this.lbLimsExport = new System.Windows.Forms.Label();
            this.tbLimsExport = new System.Windows.Forms.TextBox();
            this.cbDiluteDetectionLimit = new System.Windows.Forms.CheckBox();
            this.cbQualifierCurve = new System.Windows.Forms.CheckBox();
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.btFolderMethods = new System.Windows.Forms.Button();
            this.btFolderLIMSImport = new System.Windows.Forms.Button();
            this.btFolderLIMSExport = new System.Windows.Forms.Button();
            this.lblDetectionLimit = new System.Windows.Forms.Label();
            this.nupDetectionLimit = new System.Windows.Forms.NumericUpDown();
            this.cbFlagOutOfCalibrationPeaks = new System.Windows.Forms.CheckBox();
            this.cbUseQuantMyWay = new System.Windows.Forms.CheckBox();
            this.nuCreateBatchWaitTime = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btFolderArchive = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.tbArchive = new System.Windows.Forms.TextBox();
            this.cbPostArchiveDeleteFiles = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nupDetectionLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuCreateBatchWaitTime)).BeginInit();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(474, 339);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 0;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(393, 339);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.BtOkClick);
            // 
            // tbMethods
            // 
            this.tbMethods.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMethods.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.tbMethods.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.tbMethods.Location = new System.Drawing.Point(81, 12);
            this.tbMethods.Name = "tbMethods";
            this.tbMethods.Size = new System.Drawing.Size(435, 20);
            this.tbMethods.TabIndex = 2;
            // 
            // lbMethods
            // 
            this.lbMethods.AutoSize = true;
            this.lbMethods.Location = new System.Drawing.Point(12, 15);
            this.lbMethods.Name = "lbMethods";
            this.lbMethods.Size = new System.Drawing.Size(48, 13);
            this.lbMethods.TabIndex = 3;
            this.lbMethods.Text = "Methods";
            // 
            // lbLimsImport
            // 
            this.lbLimsImport.AutoSize = true;
            this.lbLimsImport.Location = new System.Drawing.Point(12, 90);
            this.lbLimsImport.Name = "lbLimsImport";
            this.lbLimsImport.Size = new System.Drawing.Size(64, 13);
            this.lbLimsImport.TabIndex = 5;
            this.lbLimsImport.Text = "LIMS Import";
            // 
            // tbLimsImport
            // 
            this.tbLimsImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLimsImport.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.tbLimsImport.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.tbLimsImport.Location = new System.Drawing.Point(81, 87);
            this.tbLimsImport.Name = "tbLimsImport";
            this.tbLimsImport.Size = new System.Drawing.Size(435, 20);
            this.tbLimsImport.TabIndex = 4;
            // 
            // lbLimsExport
            // 
            this.lbLimsExport.AutoSize = true;
            this.lbLimsExport.Location = new System.Drawing.Point(12, 116);
            this.lbLimsExport.Name = "lbLimsExport";
            this.lbLimsExport.Size = new System.Drawing.Size(65, 13);
            this.lbLimsExport.TabIndex = 7;
            this.lbLimsExport.Text = "LIMS Export";
            // 
            // tbLimsExport
            // 
            this.tbLimsExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLimsExport.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.tbLimsExport.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.tbLimsExport.Location = new System.Drawing.Point(81, 113);
            this.tbLimsExport.Name = "tbLimsExport";
            this.tbLimsExport.Size = new System.Drawing.Size(435, 20);
            this.tbLimsExport.TabIndex = 6;
            // 
            // cbDiluteDetectionLimit
            // 
            this.cbDiluteDetectionLimit.Location = new System.Drawing.Point(12, 139);
            this.cbDiluteDetectionLimit.Name = "cbDiluteDetectionLimit";
            this.cbDiluteDetectionLimit.Size = new System.Drawing.Size(537, 24);
            this.cbDiluteDetectionLimit.TabIndex = 8;
            this.cbDiluteDetectionLimit.Text = "Apply dilution multiplier to detection limit";
            this.cbDiluteDetectionLimit.UseVisualStyleBackColor = true;
            // 
            // cbQualifierCurve
            // 
            this.cbQualifierCurve.Location = new System.Drawing.Point(12, 169);
            this.cbQualifierCurve.Name = "cbQualifierCurve";
            this.cbQualifierCurve.Size = new System.Drawing.Size(537, 24);
            this.cbQualifierCurve.TabIndex = 9;
            this.cbQualifierCurve.Text = "Use a distinct compound curve for each qualifier. A script can help to setup the" +
    " method.";
            this.cbQualifierCurve.UseVisualStyleBackColor = true;
            // 
            // btFolderMethods
            // 
            this.btFolderMethods.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFolderMethods.Location = new System.Drawing.Point(522, 10);
            this.btFolderMethods.Name = "btFolderMethods";
            this.btFolderMethods.Size = new System.Drawing.Size(26, 23);
            this.btFolderMethods.TabIndex = 10;
            this.btFolderMethods.Text = "...";
            this.btFolderMethods.UseVisualStyleBackColor = true;
            this.btFolderMethods.Click += new System.EventHandler(this.btFolderMethods_Click);
            // 
            // btFolderLIMSImport
            // 
            this.btFolderLIMSImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFolderLIMSImport.Location = new System.Drawing.Point(523, 85);
            this.btFolderLIMSImport.Name = "btFolderLIMSImport";
            this.btFolderLIMSImport.Size = new System.Drawing.Size(26, 23);
            this.btFolderLIMSImport.TabIndex = 11;
            this.btFolderLIMSImport.Text = "...";
            this.btFolderLIMSImport.UseVisualStyleBackColor = true;
            this.btFolderLIMSImport.Click += new System.EventHandler(this.btFolderLIMSImport_Click);
            // 
            // btFolderLIMSExport
            // 
            this.btFolderLIMSExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFolderLIMSExport.Location = new System.Drawing.Point(523, 111);
            this.btFolderLIMSExport.Name = "btFolderLIMSExport";
            this.btFolderLIMSExport.Size = new System.Drawing.Size(26, 23);
            this.btFolderLIMSExport.TabIndex = 12;
            this.btFolderLIMSExport.Text = "...";
            this.btFolderLIMSExport.UseVisualStyleBackColor = true;
            this.btFolderLIMSExport.Click += new System.EventHandler(this.btFolderLIMSExport_Click);
            // 
            // lblDetectionLimit
            // 
            this.lblDetectionLimit.AutoSize = true;
            this.lblDetectionLimit.Location = new System.Drawing.Point(12, 205);
            this.lblDetectionLimit.Name = "lblDetectionLimit";
            this.lblDetectionLimit.Size = new System.Drawing.Size(77, 13);
            this.lblDetectionLimit.TabIndex = 13;
            this.lblDetectionLimit.Text = "Detection Limit";
            // 
            // nupDetectionLimit
            // 
            this.nupDetectionLimit.DecimalPlaces = 2;
            this.nupDetectionLimit.Location = new System.Drawing.Point(95, 203);
            this.nupDetectionLimit.Name = "nupDetectionLimit";
            this.nupDetectionLimit.Size = new System.Drawing.Size(80, 20);
            this.nupDetectionLimit.TabIndex = 14;
            this.nupDetectionLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cbFlagOutOfCalibrationPeaks
            // 
            this.cbFlagOutOfCalibrationPeaks.Location = new System.Drawing.Point(11, 232);
            this.cbFlagOutOfCalibrationPeaks.Name = "cbFlagOutOfCalibrationPeaks";
            this.cbFlagOutOfCalibrationPeaks.Size = new System.Drawing.Size(537, 24);
            this.cbFlagOutOfCalibrationPeaks.TabIndex = 15;
            this.cbFlagOutOfCalibrationPeaks.Text = "Red shaded cell if value is out of calibration range";
            this.cbFlagOutOfCalibrationPeaks.UseVisualStyleBackColor = true;
            // 
            // cbUseQuantMyWay
            // 
            this.cbUseQuantMyWay.Location = new System.Drawing.Point(11, 262);
            this.cbUseQuantMyWay.Name = "cbUseQuantMyWay";
            this.cbUseQuantMyWay.Size = new System.Drawing.Size(537, 24);
            this.cbUseQuantMyWay.TabIndex = 16;
            this.cbUseQuantMyWay.Text = "Use Quant My Way";
            this.cbUseQuantMyWay.UseVisualStyleBackColor = true;
            // 
            // nuCreateBatchWaitTime
            // 
            this.nuCreateBatchWaitTime.Location = new System.Drawing.Point(158, 292);
            this.nuCreateBatchWaitTime.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.nuCreateBatchWaitTime.Name = "nuCreateBatchWaitTime";
            this.nuCreateBatchWaitTime.Size = new System.Drawing.Size(80, 20);
            this.nuCreateBatchWaitTime.TabIndex = 18;
            this.nuCreateBatchWaitTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 294);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "Create batch wait time";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(244, 294);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "ms";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(155, 267);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "(Curently not support)";
            // 
            // btFolderArchive
            // 
            this.btFolderArchive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFolderArchive.Location = new System.Drawing.Point(522, 36);
            this.btFolderArchive.Name = "btFolderArchive";
            this.btFolderArchive.Size = new System.Drawing.Size(26, 23);
            this.btFolderArchive.TabIndex = 23;
            this.btFolderArchive.Text = "...";
            this.btFolderArchive.UseVisualStyleBackColor = true;
            this.btFolderArchive.Click += new System.EventHandler(this.BtFolderArchive_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "Archive";
            // 
            // tbArchive
            // 
            this.tbArchive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbArchive.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.tbArchive.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.tbArchive.Location = new System.Drawing.Point(81, 38);
            this.tbArchive.Name = "tbArchive";
            this.tbArchive.Size = new System.Drawing.Size(435, 20);
            this.tbArchive.TabIndex = 21;
            // 
            // cbPostArchiveDeleteFiles
            // 
            this.cbPostArchiveDeleteFiles.Checked = true;
            this.cbPostArchiveDeleteFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPostArchiveDeleteFiles.Location = new System.Drawing.Point(12, 61);
            this.cbPostArchiveDeleteFiles.Name = "cbPostArchiveDeleteFiles";
            this.cbPostArchiveDeleteFiles.Size = new System.Drawing.Size(537, 24);
            this.cbPostArchiveDeleteFiles.TabIndex = 24;
            this.cbPostArchiveDeleteFiles.Text = "After copy to archive, delete source data files, quant batches and superbatch";
            this.cbPostArchiveDeleteFiles.UseVisualStyleBackColor = true;
            // 
            // FormOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(561, 374);
            this.Controls.Add(this.cbPostArchiveDeleteFiles);
            this.Controls.Add(this.btFolderArchive);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbArchive);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nuCreateBatchWaitTime);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbUseQuantMyWay);
            this.Controls.Add(this.cbFlagOutOfCalibrationPeaks);
            this.Controls.Add(this.nupDetectionLimit);
            this.Controls.Add(this.lblDetectionLimit);
            this.Controls.Add(this.btFolderLIMSExport);
            this.Controls.Add(this.btFolderLIMSImport);
            this.Controls.Add(this.btFolderMethods);
            this.Controls.Add(this.cbQualifierCurve);
            this.Controls.Add(this.cbDiluteDetectionLimit);
            this.Controls.Add(this.lbLimsExport);
            this.Controls.Add(this.tbLimsExport);
            this.Controls.Add(this.lbLimsImport);
            this.Controls.Add(this.tbLimsImport);
            this.Controls.Add(this.lbMethods);
            this.Controls.Add(this.tbMethods);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptions";
            this.Text = "Options";
            this.Load += new System.EventHandler(this.FormOptionsLoad);
            ((System.ComponentModel.ISupportInitialize)(this.nupDetectionLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuCreateBatchWaitTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.TextBox tbMethods;
        private System.Windows.Forms.Label lbMethods;
        private System.Windows.Forms.Label lbLimsImport;
        private System.Windows.Forms.TextBox tbLimsImport;
        private System.Windows.Forms.Label lbLimsExport;
        private System.Windows.Forms.TextBox tbLimsExport;
        private System.Windows.Forms.CheckBox cbDiluteDetectionLimit;
        private System.Windows.Forms.CheckBox cbQualifierCurve;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        private System.Windows.Forms.Button btFolderMethods;
        private System.Windows.Forms.Button btFolderLIMSImport;
        private System.Windows.Forms.Button btFolderLIMSExport;
        private System.Windows.Forms.Label lblDetectionLimit;
        private System.Windows.Forms.NumericUpDown nupDetectionLimit;
        private System.Windows.Forms.CheckBox cbFlagOutOfCalibrationPeaks;
        private System.Windows.Forms.CheckBox cbUseQuantMyWay;
        private System.Windows.Forms.NumericUpDown nuCreateBatchWaitTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btFolderArchive;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbArchive;
        private System.Windows.Forms.CheckBox cbPostArchiveDeleteFiles;
    }
}
