using System;
using System.IO;
using System.Windows.Forms;

namespace SuperCell
{
    public partial class FormInspMeth : Form
    {
        public FormInspMeth()
        {
            InitializeComponent();
        }

        private void BtOK_Click(object sender, EventArgs e)
        {
            // OK replaces the map file with the whole dataset, including the grid edits.
            dgvInspMeth.EndEdit();
            inspectionMethodDataSet.Methods.Clear();
            foreach (DataGridViewRow row in dgvInspMeth.Rows)
                if (!row.IsNewRow)
                    inspectionMethodDataSet.Methods.Rows.Add(row.Cells[0].Value, row.Cells[1].Value);
            inspectionMethodDataSet.WriteXml(MainForm.InspectionMethodMapFile);
            Close();
        }

        private void BtCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormInspMeth_Load(object sender, EventArgs e)
        {
            // Starts from an empty table, so a missing map file gives an empty grid for a new map.
            inspectionMethodDataSet.Clear();
            if (File.Exists(MainForm.InspectionMethodMapFile))
            {
                inspectionMethodDataSet.ReadXml(MainForm.InspectionMethodMapFile);
            }
            // The grid is not bound: Mono's grid showed no rows loaded here and lost rows typed into
            // the binding source. It is filled here and read back on OK.
            foreach (InspectionMethodDataSet.MethodsRow row in inspectionMethodDataSet.Methods.Rows)
                dgvInspMeth.Rows.Add(row.InspectionMethod, row.MethodCode);
        }
    }
}
