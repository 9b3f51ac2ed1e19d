/*
 * Collects result rows for a LIMS system in TableResults and writes them as a semicolon-separated
 * text file with a header line of column names. Callers fill the table first, then call Write,
 * which records an audit entry and reports success or failure to the user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Infragistics.Documents.Excel;

namespace SuperCell
{
    public class LimsExport
    {
        DataSet _dataset = new DataSet();
        public DataTable TableResults;

        public LimsExport()
        {
            TableResults = _dataset.Tables.Add("Results");
            DataColumn dcSAMPID = TableResults.Columns.Add("SAMPID", typeof(string));
            DataColumn dcINSPCHAR = TableResults.Columns.Add("INSPCHAR", typeof(string));
            DataColumn dcINSPMETH = TableResults.Columns.Add("INSPMETH", typeof(string));
            TableResults.Columns.Add("SUBST", typeof(string));
            TableResults.Columns.Add("ATTRIBUT", typeof(string));
            TableResults.Columns.Add("MBEWERTG", typeof(string));
            TableResults.Columns.Add("GRUPPE1", typeof(string));
            TableResults.Columns.Add("CODE1", typeof(string));
            TableResults.Columns.Add("MITTELWERT", typeof(string));
            TableResults.Columns.Add("PRUEFER", typeof(string));
            TableResults.Columns.Add("QERGDATH", typeof(string));
            TableResults.Columns.Add("SAMP_POS", typeof(string));
            TableResults.Columns.Add("MASCHINE", typeof(string));
            TableResults.Columns.Add("OVERWRITE", typeof(string));
            TableResults.Columns.Add("NO_SKIP", typeof(string));
            TableResults.Columns.Add("PRUEFBEMKT", typeof(string));
            // Keying on SAMPID, INSPMETH and INSPCHAR makes adding a second row with the same
            // three values throw.
            TableResults.PrimaryKey = new DataColumn[] { dcSAMPID, dcINSPMETH, dcINSPCHAR };
        }

        public bool Write(string filename)
        {
            SuperDataSet.AddAuditTrail("LimsExport", "Saved to: " + filename);
            StringBuilder sb = new StringBuilder();

            // Header and values both follow column order, so each field lines up with its name.
            // Fields are joined without quoting, and null values print as empty.
            IEnumerable<string> columnNames = TableResults.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            sb.AppendLine(string.Join(";", columnNames));

            foreach (DataRow row in TableResults.Rows)
            {
                IEnumerable<string> fields = row.ItemArray.Select(field => field.ToString());
                sb.AppendLine(string.Join(";", fields));
            }

            // Returns true after writing and showing a confirmation; any exception is shown to the
            // user and turned into false rather than propagating.
            try
            {
                File.WriteAllText(filename, sb.ToString());
                MessageBox.Show(MainForm.Mainform, "LIMS result file created:\r\n" + filename, Application.ProductName);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(MainForm.Mainform,
                    "Error writing LIMS result file\r\n'" + filename + "\r\n" + ex.Message + "'.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

    }
}
