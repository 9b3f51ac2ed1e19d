namespace SuperCell
{
    partial class FormInspMeth
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInspMeth));
            this.btOK = new System.Windows.Forms.Button();
            this.dgvInspMeth = new System.Windows.Forms.DataGridView();
            this.btCancel = new System.Windows.Forms.Button();
            this.inspectionMethodDataSet = new SuperCell.InspectionMethodDataSet();
            this.inspectionMethodDataSetBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.inspectionMethodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.methodCodeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInspMeth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.inspectionMethodDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.inspectionMethodDataSetBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(223, 374);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 25);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.BtOK_Click);
            // 
            // dgvInspMeth
            // 
            this.dgvInspMeth.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvInspMeth.AutoGenerateColumns = false;
            this.dgvInspMeth.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInspMeth.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.inspectionMethodDataGridViewTextBoxColumn,
            this.methodCodeDataGridViewTextBoxColumn});
            this.dgvInspMeth.Location = new System.Drawing.Point(12, 12);
            this.dgvInspMeth.Name = "dgvInspMeth";
            this.dgvInspMeth.Size = new System.Drawing.Size(368, 356);
            this.dgvInspMeth.TabIndex = 1;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(305, 374);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.BtCancel_Click);
            // 
            // inspectionMethodDataSet
            // 
            this.inspectionMethodDataSet.DataSetName = "InspectionMethodDataSet";
            this.inspectionMethodDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // inspectionMethodDataSetBindingSource
            // 
            this.inspectionMethodDataSetBindingSource.DataSource = this.inspectionMethodDataSet;
            this.inspectionMethodDataSetBindingSource.Position = 0;
            // 
            // inspectionMethodDataGridViewTextBoxColumn
            // 
            this.inspectionMethodDataGridViewTextBoxColumn.DataPropertyName = "InspectionMethod";
            this.inspectionMethodDataGridViewTextBoxColumn.HeaderText = "Inspection Method";
            this.inspectionMethodDataGridViewTextBoxColumn.Name = "inspectionMethodDataGridViewTextBoxColumn";
            this.inspectionMethodDataGridViewTextBoxColumn.Width = 150;
            // 
            // methodCodeDataGridViewTextBoxColumn
            // 
            this.methodCodeDataGridViewTextBoxColumn.DataPropertyName = "MethodCode";
            this.methodCodeDataGridViewTextBoxColumn.HeaderText = "Method Code";
            this.methodCodeDataGridViewTextBoxColumn.Name = "methodCodeDataGridViewTextBoxColumn";
            this.methodCodeDataGridViewTextBoxColumn.Width = 150;
            // 
            // FormInspMeth
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(392, 411);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.dgvInspMeth);
            this.Controls.Add(this.btOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormInspMeth";
            this.Text = "Inspection methods";
            this.Load += new System.EventHandler(this.FormInspMeth_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInspMeth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.inspectionMethodDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.inspectionMethodDataSetBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.DataGridView dgvInspMeth;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn inspectionMethodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn methodCodeDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource inspectionMethodDataSetBindingSource;
        private InspectionMethodDataSet inspectionMethodDataSet;
    }
}
