namespace DatasetViewer
{
	partial class MainForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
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
			this.tabs = new System.Windows.Forms.TabControl();
			this.timerStartup = new System.Windows.Forms.Timer(this.components);
			this.tpRelations = new System.Windows.Forms.TabPage();
			this.tbRelations = new System.Windows.Forms.TextBox();
			this.tabs.SuspendLayout();
			this.tpRelations.SuspendLayout();
			this.SuspendLayout();
			//
			// tabs
			//
			this.tabs.Controls.Add(this.tpRelations);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Location = new System.Drawing.Point(0, 0);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(959, 558);
			this.tabs.TabIndex = 1;
			//
			// timerStartup
			//
			this.timerStartup.Enabled = true;
			this.timerStartup.Tick += new System.EventHandler(this.TimerStartupTick);
			//
			// tpRelations
			//
			this.tpRelations.Controls.Add(this.tbRelations);
			this.tpRelations.Location = new System.Drawing.Point(4, 22);
			this.tpRelations.Name = "tpRelations";
			this.tpRelations.Padding = new System.Windows.Forms.Padding(3);
			this.tpRelations.Size = new System.Drawing.Size(951, 532);
			this.tpRelations.TabIndex = 0;
			this.tpRelations.Text = "Relations";
			this.tpRelations.UseVisualStyleBackColor = true;
			//
			// tbRelations
			//
			this.tbRelations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbRelations.Location = new System.Drawing.Point(3, 3);
			this.tbRelations.Multiline = true;
			this.tbRelations.Name = "tbRelations";
			this.tbRelations.ReadOnly = true;
			this.tbRelations.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbRelations.Size = new System.Drawing.Size(945, 526);
			this.tbRelations.TabIndex = 0;
			//
			// MainForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(959, 558);
			this.Controls.Add(this.tabs);
			this.Name = "MainForm";
			this.Text = "DatasetViewer";
			this.tabs.ResumeLayout(false);
			this.tpRelations.ResumeLayout(false);
			this.tpRelations.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.Timer timerStartup;
		private System.Windows.Forms.TabPage tpRelations;
		private System.Windows.Forms.TextBox tbRelations;
		#endregion
	}
}
