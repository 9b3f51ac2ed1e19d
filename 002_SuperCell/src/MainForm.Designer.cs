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
			this.reviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.sslModified = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnGrid = new System.Windows.Forms.Panel();
			this.dgvQuickBar = new System.Windows.Forms.DataGridView();
			this.QuickBarCompound = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.QuickBarAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MenuStripPeak = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuStripIstd = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuStripCompound = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuStripResult = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuStrip.SuspendLayout();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvQuickBar)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.reviewToolStripMenuItem});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(1008, 24);
			this.menuStrip.TabIndex = 0;
			// 
			// reviewToolStripMenuItem
			// 
			this.reviewToolStripMenuItem.Name = "reviewToolStripMenuItem";
			this.reviewToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
			this.reviewToolStripMenuItem.Text = "Review";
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
			// MenuStripPeak
			// 
			this.MenuStripPeak.Name = "MenuStripPeak";
			this.MenuStripPeak.Size = new System.Drawing.Size(61, 4);
			// 
			// MenuStripIstd
			// 
			this.MenuStripIstd.Name = "MenuStripIstd";
			this.MenuStripIstd.Size = new System.Drawing.Size(61, 4);
			// 
			// MenuStripCompound
			// 
			this.MenuStripCompound.Name = "MenuStripCompound";
			this.MenuStripCompound.Size = new System.Drawing.Size(61, 4);
			// 
			// MenuStripResult
			// 
			this.MenuStripResult.Name = "MenuStripResult";
			this.MenuStripResult.Size = new System.Drawing.Size(61, 4);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1008, 729);
			this.Controls.Add(this.pnGrid);
			this.Controls.Add(this.dgvQuickBar);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "MainForm";
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvQuickBar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip;
		public System.Windows.Forms.ToolStripMenuItem reviewToolStripMenuItem;
		private System.Windows.Forms.StatusStrip statusStrip;
		public System.Windows.Forms.ToolStripStatusLabel sslModified;
		private System.Windows.Forms.Panel pnGrid;
		private System.Windows.Forms.DataGridView dgvQuickBar;
		private System.Windows.Forms.DataGridViewTextBoxColumn QuickBarCompound;
		private System.Windows.Forms.DataGridViewTextBoxColumn QuickBarAmount;
		public System.Windows.Forms.ContextMenuStrip MenuStripPeak;
		public System.Windows.Forms.ContextMenuStrip MenuStripIstd;
		public System.Windows.Forms.ContextMenuStrip MenuStripCompound;
		public System.Windows.Forms.ContextMenuStrip MenuStripResult;
	}
}
