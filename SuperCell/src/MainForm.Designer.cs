namespace SuperCell
{
	partial class MainForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes resources used by the form.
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
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addBatchesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.limsSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.importFromLimsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToLimsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.inspectionMethodsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cbSample = new System.Windows.Forms.ToolStripComboBox();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.sslModified = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnGrid = new System.Windows.Forms.Panel();
			this.dgvQuickBar = new System.Windows.Forms.DataGridView();
			this.QuickBarCompound = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.QuickBarAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.splDataFiles = new System.Windows.Forms.Splitter();
			this.pnDataFiles = new System.Windows.Forms.Panel();
			this.dgvDataFiles = new System.Windows.Forms.DataGridView();
			this.flpDataFiles = new System.Windows.Forms.FlowLayoutPanel();
			this.lbDataFolder = new System.Windows.Forms.Label();
			this.tbDataFolder = new System.Windows.Forms.TextBox();
			this.btRefreshDataFiles = new System.Windows.Forms.Button();
			this.btTakeOwnership = new System.Windows.Forms.Button();
			this.btRelease = new System.Windows.Forms.Button();
			this.btCreateBatches = new System.Windows.Forms.Button();
			this.tmCreateBatches = new System.Windows.Forms.Timer(this.components);
			this.MenuStripPeak = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuStripIstd = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuStripCompound = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuStripResult = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.acceptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rejectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.acceptExclusivelyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rejectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.excludeFromSumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.includeInSumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.commentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.overruleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeOverruleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.substituteIstdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip.SuspendLayout();
			this.MenuStripPeak.SuspendLayout();
			this.MenuStripIstd.SuspendLayout();
			this.MenuStripCompound.SuspendLayout();
			this.MenuStripResult.SuspendLayout();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvQuickBar)).BeginInit();
			this.pnDataFiles.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvDataFiles)).BeginInit();
			this.flpDataFiles.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem,
			this.reviewToolStripMenuItem,
			this.toolsToolStripMenuItem,
			this.helpToolStripMenuItem,
			this.cbSample});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(1008, 24);
			this.menuStrip.TabIndex = 0;
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.newToolStripMenuItem,
			this.openToolStripMenuItem,
			this.addBatchesToolStripMenuItem,
			this.saveToolStripMenuItem,
			this.saveAsToolStripMenuItem,
			this.limsSeparator,
			this.importFromLimsToolStripMenuItem,
			this.exportToLimsToolStripMenuItem,
			this.exportToExcelToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// newToolStripMenuItem
			// 
			this.newToolStripMenuItem.Name = "newToolStripMenuItem";
			this.newToolStripMenuItem.Text = "&New...";
			this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
			// 
			// openToolStripMenuItem
			// 
			this.openToolStripMenuItem.Name = "openToolStripMenuItem";
			this.openToolStripMenuItem.Text = "&Open...";
			this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
			// 
			// addBatchesToolStripMenuItem
			// 
			this.addBatchesToolStripMenuItem.Enabled = false;
			this.addBatchesToolStripMenuItem.Name = "addBatchesToolStripMenuItem";
			this.addBatchesToolStripMenuItem.Text = "&Add batches...";
			this.addBatchesToolStripMenuItem.Click += new System.EventHandler(this.addBatchesToolStripMenuItem_Click);
			// 
			// saveToolStripMenuItem
			// 
			this.saveToolStripMenuItem.Enabled = false;
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.Text = "&Save";
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// saveAsToolStripMenuItem
			// 
			this.saveAsToolStripMenuItem.Enabled = false;
			this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
			this.saveAsToolStripMenuItem.Text = "Save &as...";
			this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
			// 
			// limsSeparator
			// 
			this.limsSeparator.Name = "limsSeparator";
			// 
			// importFromLimsToolStripMenuItem
			// 
			this.importFromLimsToolStripMenuItem.Enabled = false;
			this.importFromLimsToolStripMenuItem.Name = "importFromLimsToolStripMenuItem";
			this.importFromLimsToolStripMenuItem.Text = "&Import from LIMS";
			this.importFromLimsToolStripMenuItem.Click += new System.EventHandler(this.importFromLimsToolStripMenuItem_Click);
			// 
			// exportToLimsToolStripMenuItem
			// 
			this.exportToLimsToolStripMenuItem.Enabled = false;
			this.exportToLimsToolStripMenuItem.Name = "exportToLimsToolStripMenuItem";
			this.exportToLimsToolStripMenuItem.Text = "&Export to LIMS";
			this.exportToLimsToolStripMenuItem.Click += new System.EventHandler(this.exportToLimsToolStripMenuItem_Click);
			// 
			// exportToExcelToolStripMenuItem
			// 
			this.exportToExcelToolStripMenuItem.Enabled = false;
			this.exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
			this.exportToExcelToolStripMenuItem.Text = "Export to E&xcel...";
			this.exportToExcelToolStripMenuItem.Click += new System.EventHandler(this.exportToExcelToolStripMenuItem_Click);
			// 
			// reviewToolStripMenuItem
			// 
			this.reviewToolStripMenuItem.Name = "reviewToolStripMenuItem";
			this.reviewToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
			this.reviewToolStripMenuItem.Text = "Review";
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.optionsToolStripMenuItem,
			this.inspectionMethodsToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Text = "&Tools";
			// 
			// optionsToolStripMenuItem
			// 
			this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
			this.optionsToolStripMenuItem.Text = "&Options...";
			this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
			// 
			// inspectionMethodsToolStripMenuItem
			// 
			this.inspectionMethodsToolStripMenuItem.Name = "inspectionMethodsToolStripMenuItem";
			this.inspectionMethodsToolStripMenuItem.Text = "&Inspection methods...";
			this.inspectionMethodsToolStripMenuItem.Click += new System.EventHandler(this.inspectionMethodsToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Text = "&About...";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// cbSample
			// 
			this.cbSample.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSample.Name = "cbSample";
			this.cbSample.Size = new System.Drawing.Size(150, 23);
			this.cbSample.ToolTipText = "Sample";
			this.cbSample.SelectedIndexChanged += new System.EventHandler(this.cbSample_SelectedIndexChanged);
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.sslModified});
			this.statusStrip.Location = new System.Drawing.Point(0, 707);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(1008, 22);
			this.statusStrip.TabIndex = 3;
			// 
			// sslModified
			// 
			this.sslModified.Name = "sslModified";
			this.sslModified.Size = new System.Drawing.Size(38, 17);
			this.sslModified.Text = "Saved";
			// 
			// pnGrid
			// 
			this.pnGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnGrid.Location = new System.Drawing.Point(0, 24);
			this.pnGrid.Name = "pnGrid";
			this.pnGrid.Size = new System.Drawing.Size(788, 683);
			this.pnGrid.TabIndex = 1;
			// 
			// dgvQuickBar
			// 
			this.dgvQuickBar.AllowUserToAddRows = false;
			this.dgvQuickBar.AllowUserToDeleteRows = false;
			this.dgvQuickBar.AllowUserToResizeRows = false;
			this.dgvQuickBar.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvQuickBar.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.QuickBarCompound,
			this.QuickBarAmount});
			this.dgvQuickBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.dgvQuickBar.Location = new System.Drawing.Point(788, 24);
			this.dgvQuickBar.MultiSelect = false;
			this.dgvQuickBar.Name = "dgvQuickBar";
			this.dgvQuickBar.ReadOnly = true;
			this.dgvQuickBar.RowHeadersVisible = false;
			this.dgvQuickBar.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvQuickBar.Size = new System.Drawing.Size(220, 683);
			this.dgvQuickBar.TabIndex = 2;
			this.dgvQuickBar.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuickBar_CellClick);
			// 
			// QuickBarCompound
			// 
			this.QuickBarCompound.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.QuickBarCompound.HeaderText = "Compound";
			this.QuickBarCompound.Name = "QuickBarCompound";
			this.QuickBarCompound.ReadOnly = true;
			// 
			// QuickBarAmount
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle1.Format = "0.0";
			this.QuickBarAmount.DefaultCellStyle = dataGridViewCellStyle1;
			this.QuickBarAmount.HeaderText = "Amount";
			this.QuickBarAmount.Name = "QuickBarAmount";
			this.QuickBarAmount.ReadOnly = true;
			this.QuickBarAmount.Width = 60;
			// 
			// splDataFiles
			// 
			this.splDataFiles.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splDataFiles.Name = "splDataFiles";
			// 
			// pnDataFiles
			// 
			this.pnDataFiles.Controls.Add(this.dgvDataFiles);
			this.pnDataFiles.Controls.Add(this.flpDataFiles);
			this.pnDataFiles.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnDataFiles.Name = "pnDataFiles";
			this.pnDataFiles.Size = new System.Drawing.Size(1008, 200);
			// 
			// dgvDataFiles
			// 
			this.dgvDataFiles.AllowUserToAddRows = false;
			this.dgvDataFiles.AllowUserToDeleteRows = false;
			this.dgvDataFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvDataFiles.Name = "dgvDataFiles";
			this.dgvDataFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvDataFiles.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgvDataFiles_ColumnAdded);
			// 
			// flpDataFiles
			// 
			this.flpDataFiles.AutoSize = true;
			this.flpDataFiles.Controls.Add(this.lbDataFolder);
			this.flpDataFiles.Controls.Add(this.tbDataFolder);
			this.flpDataFiles.Controls.Add(this.btRefreshDataFiles);
			this.flpDataFiles.Controls.Add(this.btTakeOwnership);
			this.flpDataFiles.Controls.Add(this.btRelease);
			this.flpDataFiles.Controls.Add(this.btCreateBatches);
			this.flpDataFiles.Dock = System.Windows.Forms.DockStyle.Top;
			this.flpDataFiles.Name = "flpDataFiles";
			// 
			// lbDataFolder
			// 
			this.lbDataFolder.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbDataFolder.AutoSize = true;
			this.lbDataFolder.Name = "lbDataFolder";
			this.lbDataFolder.Text = "Data folder";
			// 
			// tbDataFolder
			// 
			this.tbDataFolder.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.tbDataFolder.Name = "tbDataFolder";
			this.tbDataFolder.Size = new System.Drawing.Size(400, 20);
			// 
			// btRefreshDataFiles
			// 
			this.btRefreshDataFiles.AutoSize = true;
			this.btRefreshDataFiles.Name = "btRefreshDataFiles";
			this.btRefreshDataFiles.Text = "Refresh";
			this.btRefreshDataFiles.Click += new System.EventHandler(this.btRefreshDataFiles_Click);
			// 
			// btTakeOwnership
			// 
			this.btTakeOwnership.AutoSize = true;
			this.btTakeOwnership.Name = "btTakeOwnership";
			this.btTakeOwnership.Text = "Take ownership";
			this.btTakeOwnership.Click += new System.EventHandler(this.btTakeOwnership_Click);
			// 
			// btRelease
			// 
			this.btRelease.AutoSize = true;
			this.btRelease.Name = "btRelease";
			this.btRelease.Text = "Release";
			this.btRelease.Click += new System.EventHandler(this.btRelease_Click);
			// 
			// btCreateBatches
			// 
			this.btCreateBatches.AutoSize = true;
			this.btCreateBatches.Name = "btCreateBatches";
			this.btCreateBatches.Text = "Create batches";
			this.btCreateBatches.Click += new System.EventHandler(this.btCreateBatches_Click);
			// 
			// tmCreateBatches
			// 
			this.tmCreateBatches.Tick += new System.EventHandler(this.tmCreateBatches_Tick);
			// 
			// MenuStripPeak
			// 
			this.MenuStripPeak.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.acceptToolStripMenuItem,
			this.rejectToolStripMenuItem,
			this.defaultToolStripMenuItem,
			this.acceptExclusivelyToolStripMenuItem,
			this.rejectAllToolStripMenuItem});
			this.MenuStripPeak.Name = "MenuStripPeak";
			this.MenuStripPeak.Size = new System.Drawing.Size(61, 4);
			// 
			// acceptToolStripMenuItem
			// 
			this.acceptToolStripMenuItem.Name = "acceptToolStripMenuItem";
			this.acceptToolStripMenuItem.Text = "Accept";
			this.acceptToolStripMenuItem.Click += new System.EventHandler(this.acceptToolStripMenuItem_Click);
			// 
			// rejectToolStripMenuItem
			// 
			this.rejectToolStripMenuItem.Name = "rejectToolStripMenuItem";
			this.rejectToolStripMenuItem.Text = "Reject";
			this.rejectToolStripMenuItem.Click += new System.EventHandler(this.rejectToolStripMenuItem_Click);
			// 
			// defaultToolStripMenuItem
			// 
			this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
			this.defaultToolStripMenuItem.Text = "Default";
			this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
			// 
			// acceptExclusivelyToolStripMenuItem
			// 
			this.acceptExclusivelyToolStripMenuItem.Name = "acceptExclusivelyToolStripMenuItem";
			this.acceptExclusivelyToolStripMenuItem.Text = "Accept exclusively";
			this.acceptExclusivelyToolStripMenuItem.Click += new System.EventHandler(this.acceptExclusivelyToolStripMenuItem_Click);
			// 
			// rejectAllToolStripMenuItem
			// 
			this.rejectAllToolStripMenuItem.Name = "rejectAllToolStripMenuItem";
			this.rejectAllToolStripMenuItem.Text = "Reject all peaks of the compound";
			this.rejectAllToolStripMenuItem.Click += new System.EventHandler(this.rejectAllToolStripMenuItem_Click);
			// 
			// MenuStripIstd
			// 
			this.MenuStripIstd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.substituteIstdToolStripMenuItem});
			this.MenuStripIstd.Name = "MenuStripIstd";
			this.MenuStripIstd.Size = new System.Drawing.Size(61, 4);
			// 
			// substituteIstdToolStripMenuItem
			// 
			this.substituteIstdToolStripMenuItem.Name = "substituteIstdToolStripMenuItem";
			this.substituteIstdToolStripMenuItem.Text = "Substitute ISTD...";
			this.substituteIstdToolStripMenuItem.Click += new System.EventHandler(this.substituteIstdToolStripMenuItem_Click);
			// 
			// MenuStripCompound
			// 
			this.MenuStripCompound.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.excludeFromSumToolStripMenuItem,
			this.includeInSumToolStripMenuItem});
			this.MenuStripCompound.Name = "MenuStripCompound";
			this.MenuStripCompound.Size = new System.Drawing.Size(61, 4);
			// 
			// excludeFromSumToolStripMenuItem
			// 
			this.excludeFromSumToolStripMenuItem.Name = "excludeFromSumToolStripMenuItem";
			this.excludeFromSumToolStripMenuItem.Text = "Leave out of the result sum";
			this.excludeFromSumToolStripMenuItem.Click += new System.EventHandler(this.excludeFromSumToolStripMenuItem_Click);
			// 
			// includeInSumToolStripMenuItem
			// 
			this.includeInSumToolStripMenuItem.Name = "includeInSumToolStripMenuItem";
			this.includeInSumToolStripMenuItem.Text = "Default (may be summed)";
			this.includeInSumToolStripMenuItem.Click += new System.EventHandler(this.includeInSumToolStripMenuItem_Click);
			// 
			// MenuStripResult
			// 
			this.MenuStripResult.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.commentToolStripMenuItem,
			this.overruleToolStripMenuItem,
			this.removeOverruleToolStripMenuItem});
			this.MenuStripResult.Name = "MenuStripResult";
			this.MenuStripResult.Size = new System.Drawing.Size(61, 4);
			// 
			// commentToolStripMenuItem
			// 
			this.commentToolStripMenuItem.Name = "commentToolStripMenuItem";
			this.commentToolStripMenuItem.Text = "Comment...";
			this.commentToolStripMenuItem.Click += new System.EventHandler(this.commentToolStripMenuItem_Click);
			// 
			// overruleToolStripMenuItem
			// 
			this.overruleToolStripMenuItem.Name = "overruleToolStripMenuItem";
			this.overruleToolStripMenuItem.Text = "Overrule concentration...";
			this.overruleToolStripMenuItem.Click += new System.EventHandler(this.overruleToolStripMenuItem_Click);
			// 
			// removeOverruleToolStripMenuItem
			// 
			this.removeOverruleToolStripMenuItem.Name = "removeOverruleToolStripMenuItem";
			this.removeOverruleToolStripMenuItem.Text = "Remove overrule";
			this.removeOverruleToolStripMenuItem.Click += new System.EventHandler(this.removeOverruleToolStripMenuItem_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1008, 729);
			this.Controls.Add(this.pnGrid);
			this.Controls.Add(this.dgvQuickBar);
			this.Controls.Add(this.splDataFiles);
			this.Controls.Add(this.pnDataFiles);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "MainForm";
			this.MenuStripPeak.ResumeLayout(false);
			this.MenuStripIstd.ResumeLayout(false);
			this.MenuStripCompound.ResumeLayout(false);
			this.MenuStripResult.ResumeLayout(false);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvQuickBar)).EndInit();
			this.pnDataFiles.ResumeLayout(false);
			this.pnDataFiles.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvDataFiles)).EndInit();
			this.flpDataFiles.ResumeLayout(false);
			this.flpDataFiles.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addBatchesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem reviewToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator limsSeparator;
		private System.Windows.Forms.ToolStripMenuItem importFromLimsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportToLimsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportToExcelToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem inspectionMethodsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripComboBox cbSample;
		private System.Windows.Forms.StatusStrip statusStrip;
		public System.Windows.Forms.ToolStripStatusLabel sslModified;
		private System.Windows.Forms.Panel pnGrid;
		private System.Windows.Forms.DataGridView dgvQuickBar;
		private System.Windows.Forms.DataGridViewTextBoxColumn QuickBarCompound;
		private System.Windows.Forms.DataGridViewTextBoxColumn QuickBarAmount;
		private System.Windows.Forms.Splitter splDataFiles;
		private System.Windows.Forms.Panel pnDataFiles;
		private System.Windows.Forms.DataGridView dgvDataFiles;
		private System.Windows.Forms.FlowLayoutPanel flpDataFiles;
		private System.Windows.Forms.Label lbDataFolder;
		private System.Windows.Forms.TextBox tbDataFolder;
		private System.Windows.Forms.Button btRefreshDataFiles;
		private System.Windows.Forms.Button btTakeOwnership;
		private System.Windows.Forms.Button btRelease;
		private System.Windows.Forms.Button btCreateBatches;
		private System.Windows.Forms.Timer tmCreateBatches;
		public System.Windows.Forms.ContextMenuStrip MenuStripPeak;
		public System.Windows.Forms.ContextMenuStrip MenuStripIstd;
		public System.Windows.Forms.ContextMenuStrip MenuStripCompound;
		public System.Windows.Forms.ContextMenuStrip MenuStripResult;
		private System.Windows.Forms.ToolStripMenuItem acceptToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem rejectToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem acceptExclusivelyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem rejectAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem excludeFromSumToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem includeInSumToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem commentToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem overruleToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeOverruleToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem substituteIstdToolStripMenuItem;
	}
}
