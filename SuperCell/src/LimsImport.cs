/*
 * Loads LIMS requirement files into SuperDataSet's TableFromLims, for each sample number in the
 * current data set. For each sample it picks the newest matching QGCMS file in path, reads its
 * requirement table, and inserts or refreshes one row per requirement. Samples without a file are
 * logged and reported to the user. The table is cleared once, after the first file is read and
 * before its rows are merged, so earlier rows survive when no file is found.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SuperCell
{
    public class LimsImport
    {
        public LimsImport()
        {
        }

        public static void Execute(string path)
        {
            bool clearFound = false;
            // get all files that start with QGCMS
            string[] lims_files = Directory.GetFiles(path, "QGCMS*.xml");
            // Sorted by name, newest date and time first, so the first regex hit is the newest file.
            Array.Sort<string>(lims_files);
            Array.Reverse(lims_files);

            // Samples in your batch or found...
            foreach (string samplenumber in SuperDataSet.superDataSet.SuperCategory.SampleNumbers)
            {
                string limsFileFound = "";
                // match as regex
                Regex expr = new Regex(@"[\\/]QGCMS_0*?" + samplenumber + @"_\d{8}_\d{6}\.xml$");
                foreach (string lims_file in lims_files)
                {
                    if (expr.IsMatch(lims_file))
                    {
                        limsFileFound = lims_file;
                        break;
                    }
                }
                // File.Exists("") is false, so a sample with no matching file falls through to the
                // Missing report.
                if (File.Exists(limsFileFound))
                {
                    DataSet ds = new DataSet();
                    try
                    {
                        DataTable dtFromLims = SuperDataSet.superDataSet.TableFromLims;
                        ds.ReadXml(limsFileFound);
                        DataTable dtTemp = ds.Tables["requirement"];
                        // clearFound keeps the clear to once per run, so later samples add to rows
                        // already merged.
                        if (!clearFound)
                        {
                            dtFromLims.Rows.Clear();
                            clearFound = true;
                        }
                        foreach (DataRow drTemp in dtTemp.Rows)
                        {
                            string inspectionlot = "";
                            if (dtTemp.Columns.Contains("inspectionlot"))
                            {
                                inspectionlot = (string)drTemp["inspectionlot"];
                            }

                            string meth_id = "meth_id";
                            string subst_id = "subst_id";
                            // When subst_id is null or blank, char_id is used as the result code
                            // instead.
                            if (drTemp.IsNull(subst_id) || String.IsNullOrWhiteSpace((string)drTemp[subst_id]))
                            {
                                subst_id = "char_id";
                            }
                            // The lookup uses the same four values that a new row gets, so a
                            // repeated import updates existing rows rather than duplicating them.
                            DataRow dr = dtFromLims.Rows.Find(new object[] { samplenumber, (string)drTemp[meth_id], (string)drTemp[subst_id], inspectionlot });
                            if (dr == null)
                            {
                                dr = dtFromLims.NewRow();
                                //Set key values so we have an unique value
                                dr["SampleNumber"] = samplenumber;
                                dr["InspMeth"] = drTemp[meth_id];
                                dr["ResultCode"] = drTemp[subst_id];
                                dr["InspectionLot"] = inspectionlot;
                                dtFromLims.Rows.Add(dr);
                            }

                            //Refresh the rest of the data
                            dr["Decimals"] = drTemp["decimals"];
                            dr["InspChar"] = drTemp["char_id"];
                            dr["Unit"] = drTemp["unit"];
                            dr["SpecificationLimit"] = drTemp["upper_limit"];
                        }
                        SuperDataSet.Modified = true;
                        SuperDataSet.AddAuditTrail("LimsImport", "Read from: " + limsFileFound);
                        // Both branches continue, so a sample whose file was found skips the
                        // Missing report whether reading succeeded or failed.
                        continue;
                    }
                    catch (Exception ex)
                    {
                        SuperDataSet.AddAuditTrail("LimsImport", "Failed: " + limsFileFound);
                        MessageBox.Show(MainForm.Mainform,
                            "Error reading LIMS file\r\n'" + limsFileFound + "\r\n" + ex.Message + "'.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                }
                SuperDataSet.AddAuditTrail("LimsImport", "Missing: " + samplenumber);
                MessageBox.Show(MainForm.Mainform, "Missing LIMS file for sample\r\n'" + samplenumber + "'.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

}
