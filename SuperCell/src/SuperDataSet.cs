/*
 * Combines quantitation batch files into one in-memory DataSet and derives summary tables from
 * them. AddBatch opens a batch file through a reflected OpenBatchTable call and stamps every row
 * with a synthetic BatchID. The first batch's tables and relations are copied in; later batches
 * are merged into the existing tables. SuperBatchInfo records each batch's relative path and write
 * time so unchanged files can be skipped. Calculate then rebuilds SuperBatch, SuperCompound and
 * SuperSample, fills per-compound category strings and the SuperCategory lists, and re-enables
 * constraints, reporting failure in Err. Constructing an instance replaces the static
 * superDataSet, SuperSelection and inspection-method map that AddAuditTrail and other code read.
 */
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SuperCell
{
    /// <summary>
    /// Holds one DataSet with the imported batch tables (Batch, TargetCompound, Peak and so on)
    /// next to the Super* summary tables and the attribute and audit tables defined here; the
    /// Table* fields are shortcuts into DataSet.Tables that TableShortcuts re-resolves by name.
    /// </summary>
    public class SuperDataSet
    {
        public static SuperSelection SuperSelection;
        /// <summary>
        /// Set by the constructor to the most recently created instance; AddAuditTrail and
        /// CountSuperCategories go through it, so they act on that instance and not necessarily on
        /// the one the caller holds.
        /// </summary>
        public static SuperDataSet superDataSet;
        /// <summary>
        /// Starts empty and is filled from MainForm.InspectionMethodMapFile only when that file
        /// exists.
        /// </summary>
        public static InspectionMethodDataSet inspectionMethodDataSet;
        public SuperCategory SuperCategory;
        public DataSet DataSet;
        public DataTable TableSuperSample;
        public DataTable TableSuperBatch;
        public DataTable TableSuperCompound;
        public DataTable TableSuperPeak;
        public DataTable TableSuperBatchInfo;
        /// <summary>
        /// The batch-side tables stay null until the first AddBatch copies them in and
        /// TableShortcuts resolves them; Calculate checks TableBatch for null before merging.
        /// </summary>
        public DataTable TableBatch;
        public DataTable TableTargetCompound;
        public DataTable TablePeak;
        public DataTable TableTargetQualifier;
        public DataTable TablePeakQualifier;
        public DataTable TableCalibration;
        public DataTable TableResultAttributes;
        public DataTable TableCompoundAttributes;
        public DataTable TablePeakAttributes;
        public DataTable TableAuditTrail;
        /// <summary>
        /// Not created by the constructor but by the version-2 step of Upgrade or looked up by
        /// TableShortcuts, so it is null on a fresh instance until one of those runs.
        /// </summary>
        public DataTable TableFromLims;
        /// <summary>
        /// Every super compound row, ordered by ResultCode then CompoundName, refreshed at the end
        /// of CountSuperCompound.
        /// </summary>
        public DataRow[] RowsSortedSuperCompound;
        /// <summary>
        /// Backing field of Modified; writing it directly skips the status label update.
        /// </summary>
        public static bool Fmodified;

        public static bool Modified
        {
            get { return Fmodified; }
            set
            {
                // Only a real change updates the label, so setting the same value again does
                // nothing.
                if (Fmodified != value)
                {
                    MainForm.Mainform.sslModified.Text = value ? "Modified" : "Saved";
                    Fmodified = value;
                }
            }

        }

        /// <summary>
        /// Brings a DataSet's schema up to the current layout, driven by the VersionNumber extended
        /// property. The steps to versions 1, 2 and 5 each add an audit entry. The column fixes
        /// between them run on every call and can repeat, because each first checks which columns
        /// exist. TableSuperCompound and TableResultAttributes must already be resolved.
        /// </summary>
        public void Upgrade()
        {
            int version = 0;
            // A missing or non-int property makes the cast throw and leaves version at 0, so an
            // unversioned DataSet goes through every step.
            try { version = (int) DataSet.ExtendedProperties["VersionNumber"]; }
            catch { }

            if (version < 1)
            {
                version = 1;
                DataSet.ExtendedProperties["VersionNumber"] = version;
                AddAuditTrail("SuperDataSet", "Upgraded to version: " + version);
            }

            if (version < 2)
            {
                version = 2;
                // FromLims gets a four-column key (SampleNumber, InspMeth, ResultCode,
                // InspectionLot); the column added here as InstChar is renamed to InspChar further
                // down in the same call.
                DataTable table = TableFromLims = DataSet.Tables.Add("FromLims");
                DataColumn c = table.Columns.Add("SampleNumber", typeof(string));
                DataColumn c2 = table.Columns.Add("ResultCode", typeof(string));
                DataColumn c3 = table.Columns.Add("InspectionLot", typeof(string));
                DataColumn c4 = table.Columns.Add("InspMeth", typeof(string));
                DataColumn c5 = table.Columns.Add("Decimals", typeof(int));
                DataColumn c6 = table.Columns.Add("Unit", typeof(string));
                DataColumn c7 = table.Columns.Add("InstChar", typeof(string));
                DataColumn c8 = table.Columns.Add("SpecificationLimit", typeof(double));
                table.PrimaryKey = new DataColumn[] { c, c4, c2, c3 };
                DataSet.ExtendedProperties["VersionNumber"] = version;
                AddAuditTrail("SuperDataSet", "Upgraded to version: " + version);
            }

            // Each column is added only when absent, so repeated calls never duplicate it.
            if (!TableSuperCompound.Columns.Contains("OverruleConcentration"))
                TableSuperCompound.Columns.Add("OverruleConcentration", typeof(double));

            if (!TableResultAttributes.Columns.Contains("OverruleConcentration"))
                TableResultAttributes.Columns.Add("OverruleConcentration", typeof(double));


            // When the version-2 step was skipped the field was not assigned above, so it is
            // looked up here; a FromLims table must exist at this point.
            TableFromLims = DataSet.Tables["FromLims"];
            if (TableFromLims.Columns.Contains("InstChar"))
            {
                TableFromLims.Columns["InstChar"].ColumnName = "InspChar";
                TableFromLims.Columns["InspChar"].Caption = "InspChar";
            }

            // A column named InstMeth is renamed to InspMeth. Null values in it are replaced by
            // empty strings before it joins the primary key, since key columns cannot hold null.
            if (TableFromLims.Columns.Contains("InstMeth"))
            {
                DataColumn c = TableFromLims.Columns["InstMeth"];
                c.ColumnName = "InspMeth";
                c.Caption = "InspMeth";
                DataColumn c4 = c;
                DataColumn c1 = TableFromLims.Columns["SampleNumber"];
                DataColumn c2 = TableFromLims.Columns["ResultCode"];
                DataColumn c3 = TableFromLims.Columns["InspectionLot"];
                foreach (DataRow row in TableFromLims.Rows)
                {
                    if (row.IsNull("InspMeth"))
                        row.SetField<string>("InspMeth", string.Empty);
                }

                TableFromLims.PrimaryKey = new DataColumn[] { c1, c4, c2, c3 };
            }

            // If no method column exists at all, one is added and back-filled with empty strings,
            // and the four-column key is rebuilt to include it.
            if (!TableFromLims.Columns.Contains("InspMeth"))
            {
                DataColumn c4 = TableFromLims.Columns.Add("InspMeth", typeof(string));
                DataColumn c1 = TableFromLims.Columns["SampleNumber"];
                DataColumn c2 = TableFromLims.Columns["ResultCode"];
                DataColumn c3 = TableFromLims.Columns["InspectionLot"];
                foreach (DataRow row in TableFromLims.Rows)
                {
                    if (row.IsNull("InspMeth"))
                        row.SetField<string>("InspMeth", string.Empty);
                }

                TableFromLims.PrimaryKey = new DataColumn[] { c1, c4, c2, c3 };
            }

            // Stores whatever version was reached, even when no step ran.
            DataSet.ExtendedProperties["VersionNumber"] = version;

            // Versions 3 and 4 have no step of their own; any version below 5 goes straight to 5.
            if (version < 5)
            {
                version = 5;
                DataSet.ExtendedProperties["VersionNumber"] = version;
                AddAuditTrail("SuperDataSet", "Upgraded to version: " + version);
            }

        }

        /// <summary>
        /// Set by Calculate when re-enabling constraints fails; empty means the last Calculate
        /// passed.
        /// </summary>
        public string Err = "";

        /// <summary>
        /// Builds the empty schema: SuperBatchInfo keyed by a short BatchID, the Super* summary
        /// tables, three attribute tables with composite keys, and the audit trail. Batch-side
        /// tables are not created here; they arrive with the first AddBatch.
        /// </summary>
        public SuperDataSet()
        {
            inspectionMethodDataSet = new InspectionMethodDataSet();
            if (File.Exists(MainForm.InspectionMethodMapFile))
            {
                inspectionMethodDataSet.ReadXml(MainForm.InspectionMethodMapFile);
            }
            // Must come before the AddAuditTrail calls below, which write through the static
            // instance.
            superDataSet = this;
            SuperSelection = new SuperSelection();
            // CaseSensitive=false makes key lookups, Select filters and uniqueness checks ignore
            // case, so keys that differ only in case collide.
            DataSet = new DataSet() { CaseSensitive = false };
            SuperCategory = new SuperCategory();
            DataTable table = TableSuperBatchInfo = DataSet.Tables.Add("SuperBatchInfo");
            table.PrimaryKey = new DataColumn[] { table.Columns.Add("BatchID", typeof(Int16)) };
            table.Columns.Add("RelativePath", typeof(string));
            table.Columns.Add("LastModified", typeof(DateTime));
            table = TableSuperSample = DataSet.Tables.Add("SuperSample");
            table.PrimaryKey = new DataColumn[] { table.Columns.Add("SampleNumber", typeof(string)) };
            table = TableSuperCompound = DataSet.Tables.Add("SuperCompound");
            // The next statement replaces this key, so the effective key is the (ResultCode,
            // CompoundName) pair. SuperCompoundID stays an ordinary column that CountSuperCompound
            // renumbers.
            table.PrimaryKey = new DataColumn[] { TableSuperCompound.Columns.Add("SuperCompoundID", typeof(string)) };
            table.PrimaryKey = new DataColumn[] { table.Columns.Add("ResultCode", typeof(string)),
                                                  table.Columns.Add("CompoundName", typeof(string)) };
            table.Columns.Add("Count", typeof(int));
            table.Columns.Add("CompoundSets", typeof(string));
            table.Columns.Add("Dilutions", typeof(string));
            table.Columns.Add("Separations", typeof(string));
            table.Columns.Add("SampleNumbers", typeof(string));
            table.Columns.Add("BatchCodes", typeof(string));
            table.Columns.Add("Dilution", typeof(string));
            table.Columns.Add("Separation", typeof(string));
            table.Columns.Add("Signal", typeof(int));
            table.Columns.Add("Comment", typeof(string));
            table.Columns.Add("OverruleConcentration", typeof(double));

            table = TableSuperBatch = DataSet.Tables.Add("SuperBatch");
            // One row per data file name; the other columns are parsed from that name in
            // MergeSuperBatch.
            table.PrimaryKey = new DataColumn[] { TableSuperBatch.Columns.Add("DataFileName", typeof(string)) };
            table.Columns.Add("SampleNumber", typeof(string));
            table.Columns.Add("Separation", typeof(string));
            table.Columns.Add("CompoundSet", typeof(string));
            table.Columns.Add("BatchCode", typeof(string));
            table.Columns.Add("Dilution", typeof(int));

            table = TableResultAttributes = DataSet.Tables.Add("ResultAttributes");
            // Passing true as the last argument makes this unique constraint the table's primary
            // key, which lets Rows.Find work on (SampleNumber, ResultCode).
            table.Constraints.Add(table.TableName + "_PK", new DataColumn[] { 
                                       table.Columns.Add("SampleNumber", typeof(System.String)),
                                       table.Columns.Add("ResultCode", typeof(System.String)) }, true);
            table.Columns.Add("Comment", typeof(System.String));

            table = TableCompoundAttributes = DataSet.Tables.Add("CompoundAttributes");
            table.Constraints.Add(table.TableName + "_PK", new DataColumn[] { 
                                       table.Columns.Add("SampleNumber", typeof(System.String)),
                                       table.Columns.Add("ResultCode", typeof(System.String)),
                                       table.Columns.Add("CompoundName", typeof(System.String))}, true);

            table.Columns.Add("State", typeof(int));

            table = TablePeakAttributes = DataSet.Tables.Add("PeakAttributes");
            // Peak attributes are also keyed by data file and SignalID, so the same compound in
            // one sample can carry a different State for each file and signal.
            table.Constraints.Add(table.TableName + "_PK", new DataColumn[] { 
                                       table.Columns.Add("SampleNumber", typeof(System.String)),
                                       table.Columns.Add("DataFileName", typeof(System.String)),
                                       table.Columns.Add("ResultCode", typeof(System.String)),
                                       table.Columns.Add("CompoundName", typeof(System.String)),
                                       table.Columns.Add("SignalID", typeof(System.Int32)) }, true);
            table.Columns.Add("State", typeof(System.Int32));

            // No key: entries are only appended, and duplicate rows are allowed.
            table = TableAuditTrail = DataSet.Tables.Add("AuditTrail");
            table.Columns.Add("Time", typeof(System.DateTime));
            table.Columns.Add("User", typeof(System.String));
            table.Columns.Add("Action", typeof(System.String));
            table.Columns.Add("Comment", typeof(System.String));


            // A new DataSet starts at version 1; Upgrade raises it later and adds FromLims on the
            // way to 2.
            DataSet.ExtendedProperties["VersionNumber"] = 1;

            AddAuditTrail("SuperCell", "Version: " + Assembly.GetExecutingAssembly().GetName().Version);
            AddAuditTrail("SuperDataSet", "Initial version: " + DataSet.ExtendedProperties["VersionNumber"]);

        }

        /// <summary>
        /// Appends a row with the current time and MainForm.DomainAndUsername to the audit table of
        /// the static superDataSet. Called before any instance exists, it throws.
        /// </summary>
        public static void AddAuditTrail(string action, string comment)
        {
            DataTable table = superDataSet.TableAuditTrail;
            DataRow row = table.NewRow();
            row["Time"] = DateTime.Now;
            row["User"] = MainForm.DomainAndUsername;
            row["Action"] = action;
            row["Comment"] = comment;
            table.Rows.Add(row);

        }

        /// <summary>
        /// Sets one field of a result attribute row, creating the row if needed. Find looks up the
        /// (SampleNumber, ResultCode) key, and a missing row is added with both key fields before
        /// the named column is set. The field must name an existing column such as Comment, or
        /// OverruleConcentration once Upgrade has added it.
        /// </summary>
        public void UpdateResultAttribTable(string sampleNumber, string resultCode, string field, object value)
        {
            DataRow row = TableResultAttributes.Rows.Find(new String[] { sampleNumber, resultCode });
            if (row == null)
            {
                row = TableResultAttributes.NewRow();
                row["SampleNumber"] = sampleNumber;
                row["ResultCode"] = resultCode;
                TableResultAttributes.Rows.Add(row);
            }

            row[field] = value;
        }

        /// <summary>
        /// Loads the batch file at relativeBatchPath under superBatchFilePath into the combined
        /// DataSet. Unless force is set, a file whose write time equals the stored LastModified is
        /// skipped with no audit entry. A missing file only logs a Missing entry. A reloaded path
        /// keeps its previous BatchID.
        /// </summary>
        public void AddBatch(string superBatchFilePath, string relativeBatchPath, bool force = false)
        {
            string fullName = Path.Combine(superBatchFilePath, relativeBatchPath);
            // For a missing file GetLastWriteTime returns a fixed sentinel time instead of
            // throwing, so the check below still runs before the File.Exists test.
            DateTime lastModifiedOnFileSystem = File.GetLastWriteTime(fullName);

            if (!force)
            {
                // Quotes are doubled to escape them inside the Select literal, e.g. a'b\x.batch
                // becomes RelativePath='a''b\x.batch'.
                string filter = "RelativePath='" + relativeBatchPath.Replace("'", "''") + "'";
                DataRow[] rows = TableSuperBatchInfo.Select(filter);
                // Only the first matching info row is compared. Exact DateTime equality means any
                // change of write time, earlier or later, triggers a reload.
                if (rows.Length > 0 && (DateTime)rows[0]["LastModified"] == lastModifiedOnFileSystem)
                    return; // not modified
            }

            Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet bds = new Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet(new AppCommandContext());
            if (File.Exists(fullName))
            {
                string batchFileName = Path.GetFileName(fullName);
                // Goes two levels up from the file, e.g. C:\Data\Proj\QuantResults\b.batch.bin
                // gives C:\Data\Proj, which is passed as the folder argument alongside the bare
                // file name.
                string parentFolderPath = Path.GetDirectoryName(Path.GetDirectoryName(fullName));
                // OpenBatchTable is found by reflection so overloads with different signatures can
                // be called. Methods are ordered by parameter count, and the first whose name
                // matches ignoring case is taken: the overload with the fewest parameters.
                MethodInfo methodInfo = typeof(Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet).GetMethods().OrderBy(m => m.GetParameters().Length).
                    FirstOrDefault(m => string.Equals(m.Name, "OpenBatchTable", StringComparison.OrdinalIgnoreCase));
                if (methodInfo != null)
                {
                    ParameterInfo[] methodParams = methodInfo.GetParameters();
                    object[] parameterValues = null;
                    // The 3, 4 and 5 parameter forms get the folder, the file name, true, and
                    // empty strings for the extra arguments; with any other count parameterValues
                    // stays null.
                    switch (methodParams.Length)
                    {
                        case 3: parameterValues = new object[] { parentFolderPath, batchFileName, true }; break;
                        case 4: parameterValues = new object[] { parentFolderPath, batchFileName, true, "" }; break;
                        case 5: parameterValues = new object[] { parentFolderPath, batchFileName, true, "", "" }; break;
                    }
                    methodInfo.Invoke(bds, parameterValues);
                }

                // Constraints are off on both sides while rows are restamped and merged; Calculate
                // switches the combined DataSet's constraints back on and records a violation in
                // Err.
                bds.EnforceConstraints = false;
                DataSet.EnforceConstraints = false;
                // Removing the old info row first and returning its ID lets CopyBatchInfo reuse
                // that ID; -1 means the path was not loaded before.
                short batchId = RemovePreviousBatch(relativeBatchPath);
                batchId = CopyBatchInfo(relativeBatchPath, bds, batchId, lastModifiedOnFileSystem);

                // The Batch table exists only once a batch has been loaded. On the first load
                // tables are copied, shortcuts resolved, then relations copied and BatchID links
                // added; the relations need the copied tables to exist first.
                if (!DataSet.Tables.Contains("Batch"))
                {
                    // first time 
                    CopyTables(bds, batchId);
                    TableShortcuts();
                    CopyRelations(bds);
                    AddRelations();
                }
                else
                {
                    CopyRows(bds, batchId);
                }
                Modified = true;
                AddAuditTrail("AddBatch", "Loaded: " + fullName);
            }
            else
            {
                AddAuditTrail("AddBatch", "Missing: " + fullName);
            }

        }

        /// <summary>
        /// Rebuilds all derived data from the loaded tables. The merges run in the order
        /// SuperBatch, SuperCompound, SuperSample, because SuperSample reads the sample numbers
        /// that MergeSuperBatch parses. The count steps come after them because they read the
        /// merged tables. With no batch loaded the merges are skipped.
        /// </summary>
        public void Calculate()
        {
            Err = "";
            DataSet.EnforceConstraints = false;
            if (TableBatch != null)
            {
                MergeSuperBatch();
                MergeSuperCompound();
                MergeSuperSample();
            }
            CountSuperCompound();

            CountSuperCategories();

            try
            {
                // Re-enabling constraints checks every row at once and throws on a violation; the
                // exception becomes the Err message instead of reaching the caller.
                DataSet.EnforceConstraints = true;
            }
            catch (Exception)
            {
                Err = "Corruption, check compound names and groups, and recreate super batch!";
            }

        }




        /// <summary>
        /// Syncs SuperBatch with the distinct DataFileName values in Batch. Rows whose name is gone
        /// are deleted, and existing rows are left untouched. Each new name gets a row filled by
        /// FileNameParser. A name that fails to parse shows a message box and leaves the other
        /// fields null, and later steps filter such rows out with SampleNumber IS NOT NULL.
        /// </summary>
        private void MergeSuperBatch()
        {
            DataTable tableSource = TableBatch;
            DataTable tableTarget = TableSuperBatch;
            string columnName = "DataFileName";

            Dictionary<string, DataRow> d = new Dictionary<string, DataRow>();
            // The distinct view gives unique names, so Add cannot meet a duplicate key here.
            foreach (DataRow row in tableSource.DefaultView.ToTable(distinct: true, columnName).Select())
            {
                var value = (string)row[columnName];
                d.Add(value, row);
            }

            // Walking backwards keeps the indexes valid while RemoveAt shifts later rows. Removing
            // each name already present from the dictionary leaves only new names for the add
            // loop.
            for (int i = tableTarget.Rows.Count - 1; i > -1; i--)
            {
                string newdf = (string)tableTarget.Rows[i][columnName];
                if (!d.ContainsKey(newdf))
                {
                    tableTarget.Rows.RemoveAt(i);
                }
                d.Remove(newdf);
            }

            foreach (var key in d.Keys)
            {
                // Rows.Add() with no values appends an empty row that is filled field by field.
                DataRow row = tableTarget.Rows.Add();
                var value = (string)d[key][columnName];
                row[columnName] = value;
                FileNameParser fnp = new FileNameParser(value);
                if (fnp.Success)
                {
                    row["Separation"] = fnp.Separation;
                    row["CompoundSet"] = fnp.CompoundSet;
                    row["SampleNumber"] = fnp.SampleNumber;
                    row["BatchCode"] = fnp.BatchCode;
                    row["Dilution"] = fnp.DilutionGroup;
                }
                else
                {
                    // Each unparsable file gets its own message box, and the merge carries on.
                    MessageBox.Show(MainForm.Mainform, fnp.Message, Application.ProductName);
                }
            }
        }

        /// <summary>
        /// Syncs SuperCompound with the distinct TARGET compounds in TargetCompound, keyed as
        /// CompoundGroup|CompoundName, with the group stored as ResultCode. Names ending in
        /// whitespace, Q and a single digit are excluded: "Lead Q1" is skipped, but "Lead Q12" and
        /// "Lead" are kept. Rows that survive keep their values; new rows get IDs from 0, which
        /// CountSuperCompound renumbers anyway.
        /// </summary>
        private void MergeSuperCompound()
        {
            DataTable tableSource = TableTargetCompound;
            DataTable tableTarget = TableSuperCompound;

            var regex = new System.Text.RegularExpressions.Regex(@"\sQ\d$");

            Dictionary<string, DataRow> d = new Dictionary<string, DataRow>();
            foreach (DataRow row in tableSource.DefaultView.ToTable(distinct: true, "CompoundGroup", "CompoundName", "CompoundType").Select("CompoundType='TARGET'"))
            {
                var value = (string)row["CompoundName"];
                if (!regex.IsMatch(value))
                {
                    // Formatting a null group gives an empty string, so a missing CompoundGroup
                    // keys as "|Name", matching the empty ResultCode used for existing rows below.
                    var group = string.Format("{0}", row["CompoundGroup"]);
                    var key = string.Format("{0}|{1}", group, value);
                    d.Add(key, row);
                }
            }

            for (int i = tableTarget.Rows.Count - 1; i > -1; i--)
            {
                var result = tableTarget.Rows[i].IsNull("ResultCode") ? "" : (string)tableTarget.Rows[i]["ResultCode"];
                var name = tableTarget.Rows[i].IsNull("CompoundName") ? "" : (string)tableTarget.Rows[i]["CompoundName"];
                var key = result + "|" + name;
                if (!d.ContainsKey(key))
                {
                    tableTarget.Rows.RemoveAt(i);
                }
                d.Remove(key);
            }

            short superCompoundId = 0;
            foreach (string key in d.Keys)
            {
                DataRow row = tableTarget.Rows.Add();
                row["SuperCompoundID"] = superCompoundId++;

                row["ResultCode"] = String.Format("{0}", d[key]["CompoundGroup"]);
                row["CompoundName"] = String.Format("{0}", d[key]["CompoundName"]);
            }
        }

        /// <summary>
        /// Syncs SuperSample with the distinct non-null SampleNumber values of SuperBatch, so it
        /// must run after MergeSuperBatch. Rows from unparsed file names have a null sample number
        /// and add nothing. New rows get only the key column.
        /// </summary>
        private void MergeSuperSample()
        {
            DataTable tableSource = TableSuperBatch;
            DataTable tableTarget = TableSuperSample;
            string columnName = "SampleNumber";

            Dictionary<string, DataRow> d = new Dictionary<string, DataRow>();
            // The IS NOT NULL filter drops rows from unparsed file names, whose null value would
            // fail the string cast.
            foreach (DataRow row in tableSource.DefaultView.ToTable(distinct: true, columnName).Select(columnName + " IS NOT NULL"))
            {
                var value = (string)row[columnName];
                d.Add(value, row);
            }

            for (int i = tableTarget.Rows.Count - 1; i > -1; i--)
            {
                var value = (string)tableTarget.Rows[i][columnName];
                if (!d.ContainsKey(value))
                {
                    tableTarget.Rows.RemoveAt(i);
                }
                d.Remove(value);
            }

            foreach (var key in d.Keys)
            {
                DataRow row = tableTarget.Rows.Add();
                var value = (string)d[key][columnName];
                row[columnName] = value;
            }
        }






        /// <summary>
        /// For each super compound, renumbers SuperCompoundID from 0 in table order and gathers the
        /// TargetCompound rows with the same group and name across all batches. Each target leads
        /// to its Batch row by (BatchID, SampleID), then to parsed SuperBatch rows by DataFileName.
        /// The distinct separations, dilutions, sample numbers, compound sets and batch codes found
        /// are written as sorted, space-separated strings, e.g. targets from files with separations
        /// B and A give Separations "A B".
        /// </summary>
        private void CountSuperCompound()
        {
            short superCompoundId = 0;
            foreach (DataRow row in TableSuperCompound.Rows)
            {
                row["SuperCompoundID"] = superCompoundId++;
                // The order of these names must match the hash[j++] sequence below: 0 Separations,
                // 1 Dilutions, 2 SampleNumbers, 3 CompoundSets, 4 BatchCodes.
                string[] categories = "Separations,Dilutions,SampleNumbers,CompoundSets,BatchCodes".Split(',');
                List<HashSet<string>> hash = categories.Select(catname => new HashSet<string>()).ToList();

                var result = "";
                if (!row.IsNull("ResultCode"))
                    result = (string)row["ResultCode"];
                var compound = "";
                if (!row.IsNull("CompoundName"))
                    compound = (string)row["CompoundName"];
                // A null CompoundGroup is the empty ResultCode that MergeSuperCompound gives it.
                var targets = TableTargetCompound.Rows.Cast<QuantitationDataSet.TargetCompoundRow>()
                        .Where(tc => (tc.IsCompoundGroupNull() ? "" : tc.CompoundGroup) == result && tc.CompoundName == compound)
                        .OrderBy(tc => tc.IsCompoundGroupNull() ? "" : tc.CompoundGroup)
                        .ThenBy(tc => tc.CompoundName)
                        .ToArray();

                // The number of matching target rows across all batches, not the number of
                // distinct samples.
                row["Count"] = targets.Length;
                foreach (var t in targets)
                {
                    DataRow drTargetCompound = t;
                    short batchID = (short)drTargetCompound["BatchID"];
                    short sampleID = (short)drTargetCompound["SampleID"];
                    // Indexing [0] requires a Batch row with the same BatchID and SampleID; with
                    // none it throws.
                    DataRow drBatchTable = TableBatch.Select($"BatchID={batchID} AND SampleID={sampleID}")[0];
                    string dataFileName = (string)drBatchTable["DataFileName"];
                    DataRow[] drSuperBatchTable = TableSuperBatch.Select("DataFileName='" + dataFileName.Replace("'", "''") + "' AND SampleNumber IS NOT NULL");
                    // Rows whose file name failed to parse have null fields and are left out.
                    foreach (DataRow drSuperBatch in drSuperBatchTable)
                    {
                        string separation = (string)drSuperBatch["Separation"];
                        string compoundSet = (string)drSuperBatch["CompoundSet"];
                        int j = 0;
                        hash[j++].Add(separation);
                        // Dilution is an int column turned into text, and the sort below is
                        // textual, so dilutions 2 and 10 give "10 2".
                        hash[j++].Add(drSuperBatch["Dilution"].ToString());
                        hash[j++].Add((string)drSuperBatch["SampleNumber"]);
                        hash[j++].Add(compoundSet);
                        // The batch code is rebuilt from separation and compound set through
                        // FileNameParser.GetBatchCode, not read from the BatchCode column.
                        hash[j++].Add(FileNameParser.GetBatchCode(separation, compoundSet));
                    }
                }
                int k = 0;
                foreach (string cat in categories)
                {
                    var listOfCategory = new List<string>(hash[k++]);
                    listOfCategory.Sort();
                    row[cat] = String.Join(" ", listOfCategory);
                }
            }
            // An empty filter selects every row; the sort expression orders them by ResultCode,
            // then CompoundName.
            RowsSortedSuperCompound = TableSuperCompound.Select("", "ResultCode,CompoundName");
        }


        /// <summary>
        /// Removes every SuperBatchInfo row for the given path and returns the BatchID of the first
        /// one, or -1 when the path is unknown. Only info rows are removed here.
        /// </summary>
        private Int16 RemovePreviousBatch(string relativeBatchPath)
        {
            Int16 batchId = -1;
            string filter = "RelativePath='" + relativeBatchPath.Replace("'", "''") + "'";
            foreach (DataRow row in TableSuperBatchInfo.Select(filter))
            {
                if (batchId < 0)
                    batchId = (Int16)row["BatchID"];
                TableSuperBatchInfo.Rows.Remove(row);
            }
            return batchId;
        }

        /// <summary>
        /// Adds a relation from SuperBatchInfo.BatchID to the BatchID column of every other table
        /// that has one, named FK_BatchInfo_ plus the table name. It runs once, after the first
        /// copy, so only tables present then are linked. This DataRelation constructor also creates
        /// the matching constraints.
        /// </summary>
        private void AddRelations()
        {
            DataColumn c1 = DataSet.Tables["SuperBatchInfo"].Columns["BatchID"];
            foreach (DataTable table in DataSet.Tables)
            {
                if ((table != TableSuperBatchInfo) && table.Columns.Contains("BatchID"))
                {
                    DataColumn c2 = table.Columns["BatchID"];
                    DataRelation rel = new DataRelation("FK_BatchInfo_" + table.TableName, c1, c2);
                    DataSet.Relations.Add(rel);
                }
            }
        }

        /// <summary>
        /// Recreates each relation of the loaded batch in the combined DataSet, finding tables and
        /// columns by name. The new relation gets constraints only when the source relation had a
        /// child key constraint.
        /// </summary>
        private void CopyRelations(Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet bds)
        {
            foreach (DataRelation rel in bds.Relations)
            {
                DataTable tableChild = DataSet.Tables[rel.ChildTable.TableName];
                DataTable tableParent = DataSet.Tables[rel.ParentTable.TableName];
                DataColumn[] childColumns = new DataColumn[rel.ChildColumns.Length];
                DataColumn[] parentColumns = new DataColumn[rel.ParentColumns.Length];
                for (int i = 0; i < rel.ParentColumns.Length; i++)
                {
                    childColumns[i] = tableChild.Columns[rel.ChildColumns[i].ColumnName];
                    parentColumns[i] = tableParent.Columns[rel.ParentColumns[i].ColumnName];
                }
                DataRelation newRel = new DataRelation(rel.RelationName, parentColumns, childColumns, rel.ChildKeyConstraint != null);
                DataSet.Relations.Add(newRel);
            }
        }

        //does syntetic primary key (batchId) exist so elements from different batches are not conflicting
        private void CopyTables(Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet bds, short batchId)
        {
            // Only these six tables are copied on the first load. Each row's BatchID is
            // overwritten with batchId before Copy brings schema and data in under the same name.
            string[] tables = "Batch,TargetCompound,Peak,TargetQualifier,PeakQualifier,Calibration".Split(',');
            foreach (string tableName in tables)
            {
                DataTable t = bds.Tables[tableName];
                foreach (DataRow r in t.Rows)
                {
                    r["BatchID"] = batchId;
                }
                DataSet.Tables.Add(t.Copy());
            }
        }

        /// <summary>
        /// Rebuilds SuperCategory from scratch: the distinct compound sets, dilutions, sample
        /// numbers and separations of parsed SuperBatch rows, each list sorted, plus the signal
        /// indexes. Signals are cleared and filled through the static superDataSet, which is the
        /// same object as this only when this instance is the static one.
        /// </summary>
        private void CountSuperCategories()
        {
            SuperCategory = new SuperCategory();

            // Rows whose file name failed to parse have null fields and are left out.
            foreach (DataRow row in TableSuperBatch.Select("SampleNumber IS NOT NULL"))
            {
                var compoundset = (string)row["CompoundSet"];
                if (!SuperCategory.CompoundSets.Contains(compoundset))
                {
                    SuperCategory.CompoundSets.Add(compoundset);
                }

                var dilution = (int)row["Dilution"];
                if (!SuperCategory.Dilutions.Contains(dilution))
                {
                    SuperCategory.Dilutions.Add(dilution);
                }
                compoundset = (string)row["SampleNumber"];
                if (!SuperCategory.SampleNumbers.Contains(compoundset))
                {
                    SuperCategory.SampleNumbers.Add(compoundset);
                }
                compoundset = (string)row["Separation"];
                if (!SuperCategory.Separations.Contains(compoundset))
                {
                    SuperCategory.Separations.Add(compoundset);
                }
            }

            // count signals
            superDataSet.SuperCategory.Signals.Clear();
            // With no TargetQualifier table, that is before any batch is loaded, no signals are
            // added.
            if (TableTargetQualifier != null)
            {
                DataView view = new DataView(TableTargetQualifier);
                DataTable distinctValues = view.ToTable(true, "QualifierID");
                // Signals run from 0 up to the number of distinct QualifierID values, e.g. three
                // distinct qualifiers give signals 0, 1, 2 and 3.
                var countSignals = 1 + distinctValues.Rows.Count;

                for (int i = 0; i < countSignals; i++)
                {
                    if (!superDataSet.SuperCategory.Signals.Contains(i))
                        superDataSet.SuperCategory.Signals.Add(i);
                }
            }

            SuperCategory.CompoundSets.Sort();
            SuperCategory.Dilutions.Sort();
            SuperCategory.SampleNumbers.Sort();
            SuperCategory.Separations.Sort();
        }

        /// <summary>
        /// Re-resolves every Table* field by name from DataSet; a table missing from the DataSet
        /// leaves its field null. AddBatch calls this after the first copy so the batch tables
        /// become reachable.
        /// </summary>
        public void TableShortcuts()
        {
            TableBatch = DataSet.Tables["Batch"];
            TableTargetCompound = DataSet.Tables["TargetCompound"];
            TablePeak = DataSet.Tables["Peak"];
            TableTargetQualifier = DataSet.Tables["TargetQualifier"];
            TablePeakQualifier = DataSet.Tables["PeakQualifier"];
            TableCalibration = DataSet.Tables["Calibration"];

            TableSuperSample = DataSet.Tables["SuperSample"];
            TableSuperBatch = DataSet.Tables["SuperBatch"];
            TableSuperCompound = DataSet.Tables["SuperCompound"];
            TableSuperBatchInfo = DataSet.Tables["SuperBatchInfo"];

            TableResultAttributes = DataSet.Tables["ResultAttributes"];
            TableCompoundAttributes = DataSet.Tables["CompoundAttributes"];
            TablePeakAttributes = DataSet.Tables["PeakAttributes"];
            TableAuditTrail = DataSet.Tables["AuditTrail"];
            TableFromLims = DataSet.Tables["FromLims"];
        }

        //does synthetic primary key (batchId) exist so elements from different batches are not conflicting
        private void CopyRows(Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet bds, short batchId)
        {
            // Unlike CopyTables, this walks every table of the batch and merges it into the table
            // of the same name. Merge matches incoming rows to existing ones by primary key,
            // updating matches and appending the rest.
            foreach (DataTable t in bds.Tables)
            {
                foreach (DataRow r in t.Rows)
                {
                    r["BatchID"] = batchId;
                }
                DataSet.Tables[t.TableName].Merge(t);
            }
        }

        /// <summary>
        /// Adds the SuperBatchInfo row for a loaded batch and returns its ID. A negative batchId is
        /// replaced by the lowest free ID from 0 upward, e.g. with 0, 1 and 3 in use the batch gets
        /// 2. Each extended property of the batch goes into a column of the same name, added on
        /// first sight and typed after its value.
        /// </summary>
        private short CopyBatchInfo(string relativePath, Agilent.MassSpectrometry.DataAnalysis.Quantitative.BatchDataSet batchDataSet, short batchId, DateTime lastModifiedOnFileSystem)
        {
            // The count is taken before the add, so Rows[i] below is the newly appended row.
            int i = TableSuperBatchInfo.Rows.Count;
            if (batchId < 0)
            {
                // Rows.Contains checks the BatchID primary key; if IDs 0 to 9998 are all taken,
                // batchId keeps its negative value.
                for (short j = 0; j < 9999; j++)
                {
                    if (!TableSuperBatchInfo.Rows.Contains(j))
                    {
                        batchId = j;
                        break;
                    }
                }
            }

            TableSuperBatchInfo.Rows.Add();
            DataRow row = TableSuperBatchInfo.Rows[i];
            row.SetField<short>("BatchID", batchId);
            row.SetField<string>("RelativePath", relativePath);
            row.SetField<DateTime>("LastModified", lastModifiedOnFileSystem);
            foreach (DictionaryEntry entry in batchDataSet.ExtendedProperties)
            {
                string name = (string)entry.Key;
                // A null value gives a new column the type object; an existing column keeps its
                // type, and SetField must be able to store the new value in it.
                DataColumn column = (TableSuperBatchInfo.Columns.Contains(name)) ? TableSuperBatchInfo.Columns[name] : TableSuperBatchInfo.Columns.Add(name, entry.Value?.GetType() ?? typeof(object));
                row.SetField<object>(column, entry.Value);
            }

            return batchId;
        }

    }
}
