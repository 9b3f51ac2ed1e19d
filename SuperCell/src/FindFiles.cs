/*
 * Scans a folder tree for acquisition directories ending in ".D" and keeps one row per directory
 * in the shared static Files table. For each directory it parses the name, reads sample details
 * and an instrument serial number from files inside it, and stores them in that row. Execute
 * drives the scan: it sends each serial through the license check once, adds rows for new
 * directories, drops rows whose directories vanished or whose instruments are blocked, then
 * renumbers batches. A directory's owner is kept in an ini file inside it, read by GetOwner and
 * written by SetOwner, which asks before replacing someone else. The static constructor builds the
 * table and its key before any member can touch Files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SuperCell
{
    public class FindFiles
    {
        private static string _superCellIniFile = "supercell.ini";
        /// <summary>
        /// Holds only the Files table; the local DataSets in FindSerialNumber and Execute shadow
        /// this field.
        /// </summary>
        private static DataSet _dataset = new DataSet();
        /// <summary>
        /// One row per data directory, keyed by FilePath (the parent folder) plus FileName (the
        /// directory name).
        /// </summary>
        public static DataTable Files;
        /// <summary>
        /// Set to true when the user presses Cancel in SetOwner's prompt; this class never clears
        /// it, so a caller looping over rows must reset it first and check it to stop.
        /// </summary>
        public static bool SetOwnerCancelled;

        static FindFiles()
        {
            Files = _dataset.Tables.Add("Files");
            Files.Columns.Add("FilePath", typeof(string));
            Files.Columns.Add("FileName", typeof(string));
            Files.Columns.Add("SampleNumber", typeof(string));
            Files.Columns.Add("Separation", typeof(string));
            Files.Columns.Add("CompoundSet", typeof(string));
            Files.Columns.Add("DilutionGroup", typeof(double));
            Files.Columns.Add("Batch", typeof(int));
            Files.Columns.Add("BatchName", typeof(string));
            Files.Columns.Add("Include", typeof(bool));
            Files.Columns.Add("Method", typeof(string));
            Files.Columns.Add("Owner", typeof(string));
            Files.Columns.Add("SampleName", typeof(string));
            Files.Columns.Add("ISTDDilution", typeof(string));
            Files.Columns.Add("Dilution", typeof(string));
            Files.Columns.Add("SampleAmount", typeof(string));
            Files.Columns.Add("TotalSampleAmount", typeof(string));
            Files.Columns.Add("Created", typeof(DateTime));
            Files.Columns.Add("SerialNumber", typeof(string));
            SetPrimaryKey();
        }
        private static void SetPrimaryKey()
        {
            // The composite key lets Execute look up an existing row with Rows.Find, and adding a
            // second row for the same directory throws.
            Files.PrimaryKey = new[] { Files.Columns["FilePath"], Files.Columns["FileName"] };
        }
        /// <summary>
        /// Returns "" when the column is missing or null, so a sequence.xml lacking a field still
        /// yields a value; a non-string value would fail the cast.
        /// </summary>
        private static string GetFieldText(DataRow datarow, string fieldname)
        {
            if ((datarow.Table.Columns.Contains(fieldname) && !datarow.IsNull(fieldname)))
            {
                return (string)datarow[fieldname];
            }
            return "";
        }

        /// <summary>
        /// Tries three sources inside batchPath\fn in turn, each only while the serial held so far
        /// is shorter than four characters. First is the first Device entry in AcqData\Devices.xml
        /// whose Name contains SQ, MSD, QUAD or TOF, ignoring case; then the serial_n= line of
        /// PRE_POST.INI; then the text between two strSerialNumber markers in
        /// RapidControl.InstrumentConfig.xml. A missing file leaves the value unchanged, while read
        /// errors propagate to the caller.
        /// </summary>
        public static string FindSerialNumber(string batchPath, string fn)
        {
            string serial = "NL06245880";

            string serialfile = Path.Combine(batchPath, fn, "AcqData", "Devices.xml");
            if (File.Exists(serialfile))
            {
                DataSet _dataset = new DataSet();
                _dataset.ReadXml(serialfile);
                // The ?. operator yields null when there is no Device table, so the assignment
                // below is skipped.
                var SQdevice = _dataset.Tables["Device"]?.Select().FirstOrDefault(r => (new[] { "SQ", "MSD", "QUAD", "TOF" }).Any(d => $"{r["Name"]}".ToUpper().Contains(d)));
                if (SQdevice != null)
                    serial = SQdevice.Field<string>("SerialNumber");
            }

            if (serial.Length < 4)
            {
                var preide = Path.Combine(batchPath, fn, "PRE_POST.INI");
                if (File.Exists(preide))
                {
                    foreach (var iniline in File.ReadAllLines(preide))
                    {
                        if (iniline.IndexOf("serial_n=", StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            // Only the text between the first and second '=' is kept, so
                            // "Serial_N= ABC =x" gives "ABC".
                            serial = iniline.Split('=')[1].Trim();
                            break;
                        }
                    }
                }
            }
            if (serial.Length < 4)
            {
                var xmle = Path.Combine(batchPath, fn, "ACQ.M", "RapidControl.InstrumentConfig.xml");
                if (File.Exists(xmle))
                {
                    string text = File.ReadAllText(xmle);
                    string startstring = "strSerialNumber";
                    // Find index of each startstring
                    int first = text.IndexOf(startstring, StringComparison.InvariantCultureIgnoreCase);
                    if (first > 0)
                    {
                        // Searching again after the first hit makes the two hits the opening and
                        // closing markers.
                        int second = text.IndexOf(startstring, first + 1, StringComparison.InvariantCultureIgnoreCase);
                        if (second > first)
                        {
                            // Skips the marker name plus one character and stops two characters
                            // before the closing marker; Trim then strips any g, t, ;, l or & left
                            // at either end, the letters of escaped angle-bracket entities.
                            first += startstring.Length + 1;
                            second -= 2;
                            serial = text.Substring(first, second - first).Trim('g', 't', ';', 'l', '&');
                        }
                    }
                }

            }
            return serial;
        }

        /// <summary>
        /// Works as mark-and-sweep: every existing row starts in removeRows, and each directory
        /// with a parseable name and an unblocked serial either takes its row out of that list or
        /// adds a new one. Rows still in the list are deleted afterwards. Existing rows keep their
        /// stored values; only new rows get fresh sample info. A blank path returns before the
        /// table is touched.
        /// </summary>
        public static void Execute(string path)
        {
            // serials remembers each serial already checked in this run; blocked holds those the
            // check rejected.
            HashSet<string> serials = new HashSet<string>();
            HashSet<string> blocked = new HashSet<string>();
            if (String.IsNullOrWhiteSpace(path))
            {
                return;
            }
            // Add all rows to 'to be removed' list
            List<DataRow> removeRows = new List<DataRow>();
            foreach (DataRow datarow in Files.Rows)
            {
                removeRows.Add(datarow);
            }

            // Add found rows to the dataset
            foreach (string dataFile in Directory.GetDirectories(path, "*.D", SearchOption.AllDirectories))
            {
                FileNameParser parser = new FileNameParser(Path.GetFileName(dataFile));
                if (parser.Success)
                {
                    // This is where you find some sample info
                    string sequenceFile = Path.Combine(dataFile, "AcqData", "sequence.xml");
                    string sampleName = string.Empty;
                    string istdDilution = string.Empty;
                    string dilution = string.Empty;
                    string sampleAmount = string.Empty;
                    string totalSampleAmount = string.Empty;
                    if (File.Exists(sequenceFile))
                    {
                        DataSet _dataset = new DataSet();
                        _dataset.ReadXml(sequenceFile);
                        DataTable dt_sequence = _dataset.Tables["Sequence"];
                        if (dt_sequence != null && dt_sequence.Rows.Count > 0)
                        {
                            DataRow dr_sequence = dt_sequence.Rows[0];
                            // some info
                            sampleName = GetFieldText(dr_sequence, "SampleName");
                            istdDilution = GetFieldText(dr_sequence, "ISTDDilution");
                            dilution = GetFieldText(dr_sequence, "Dilution");
                            sampleAmount = GetFieldText(dr_sequence, "SampleAmount");
                            totalSampleAmount = GetFieldText(dr_sequence, "TotalSampleAmount");
                        }

                    }

                    // Passing the parent folder and the directory name makes the lookup run inside
                    // the .D directory itself.
                    string SerialNumber = FindSerialNumber(Path.GetDirectoryName(dataFile), Path.GetFileName(dataFile));
                    // Now check that, based on creation date, it is a usable serialnumber
                    string psModelfile = Path.Combine(dataFile, "AcqData", "MSScan.bin");
                    bool psModelOld = true;
                    // psModelOld stays true when MSScan.bin is missing; otherwise it is true only
                    // if that file was last written more than psModelDays days ago.
                    int psModelDays = 10000031;
                    if (File.Exists(psModelfile))
                    {
                        var psModelDate = File.GetLastWriteTime(psModelfile);
                        psModelOld = (DateTime.Now - psModelDate).TotalDays > psModelDays;
                    }

                    // only check each serial number once
                    if (!serials.Contains(SerialNumber))
                    {
                        serials.Add(SerialNumber);
                        // BlockUsage is read right after the call, so it reflects this serial; a
                        // serial seen earlier in the run reuses the earlier outcome through
                        // blocked.
                        LicenseForm.CheckSerialNumber(SerialNumber, psModelOld);
                        if (LicenseForm.BlockUsage)
                        {
                            blocked.Add(SerialNumber);
                        }
                    }
                    if (blocked.Contains(SerialNumber))
                    {
                        // A skipped directory never leaves removeRows, so an existing row for a
                        // blocked instrument is deleted in the sweep below.
                        continue;
                    }

                    string filePath = Path.GetDirectoryName(dataFile);
                    string batchFile = GetProposedBatchFile(filePath, parser.SampleNumber, parser.Separation, parser.CompoundSet);
                    string method = GetProposedMethod(parser.Separation, parser.CompoundSet);

                    // The creation time stays as the value if any of the reads below throws.
                    var createDate = Directory.GetCreationTime(dataFile);
                    try
                    {
                        // prefer the write time of the data files
                        createDate = File.GetLastWriteTime(Path.Combine(dataFile, "data.ms"));
                        // File.GetLastWriteTime returns an early placeholder time instead of
                        // throwing for a missing file, so a date before the cutoff means "absent"
                        // and the next candidate is tried: data.ms, mspeak.bin, msscan.bin, then
                        // the directory's creation time.
                        if (createDate < new DateTime(1900, 1, 1))
                        {
                            createDate = File.GetLastWriteTime(Path.Combine(dataFile, "AcqData", "mspeak.bin"));
                        }
                        if (createDate < new DateTime(1900, 1, 1))
                        {
                            createDate = File.GetLastWriteTime(Path.Combine(dataFile, "AcqData", "msscan.bin"));
                        }
                        if (createDate < new DateTime(1900, 1, 1))
                        {
                            createDate = Directory.GetCreationTime(dataFile);
                        }
                    }
                    catch
                    {
                    }

                    // Add or update the file in the dataset
                    DataRow dr = Files.Rows.Find(new object[] { filePath, Path.GetFileName(dataFile) });
                    if (dr != null)
                    {
                        removeRows.Remove(dr);
                    }
                    else
                    {
                        dr = Files.NewRow();
                        dr["FilePath"] = filePath;
                        dr["FileName"] = Path.GetFileName(dataFile);
                        // Sample Info
                        dr["SampleName"] = sampleName;
                        dr["ISTDDilution"] = istdDilution;
                        dr["Dilution"] = dilution;
                        dr["SampleAmount"] = sampleAmount;
                        dr["TotalSampleAmount"] = totalSampleAmount;
                        dr["Created"] = createDate;
                        dr["SampleNumber"] = parser.SampleNumber;
                        dr["Separation"] = parser.Separation;
                        dr["CompoundSet"] = parser.CompoundSet;
                        dr["DilutionGroup"] = parser.DilutionGroup;
                        // Zero is temporary; the renumbering pass below assigns the real batch.
                        dr["Batch"] = 0;
                        // Only file names are stored for the proposed batch file and method; an
                        // empty method path gives "".
                        dr["BatchName"] = Path.GetFileName(batchFile);
                        dr["Include"] = false;
                        dr["Method"] = Path.GetFileName(method);
                        dr["Owner"] = string.Empty;
                        dr["SerialNumber"] = SerialNumber;
                        Files.Rows.Add(dr);
                    }
                }
            }

            // Remove the datarow that were no longer listed in the files
            foreach (DataRow dr in removeRows)
            {
                Files.Rows.Remove(dr);
            }

            // Refresh batch numbers
            DataView view = new DataView(Files);
            // Sorting brings rows that share folder, sample, separation and compound set together,
            // so a single pass can number them.
            view.Sort = "FilePath,SampleNumber,Separation,CompoundSet,DilutionGroup,FileName";
            int batchCounter = 0;
            string lastKey = "";
            foreach (DataRowView item in view)
            {
                // The key leaves out DilutionGroup and FileName, so they never split a batch.
                // Example: sorted rows (P,1,X,Y,dil 1), (P,1,X,Y,dil 2), (P,2,X,Y) get batches 1,
                // 1, 2. The comparison ignores case, and numbering restarts at 1 on every run.
                string key = String.Format("{0}\t{1}\t{2}\t{3}", item["FilePath"], item["SampleNumber"], item["Separation"], item["CompoundSet"]);
                if (!key.Equals(lastKey, StringComparison.InvariantCultureIgnoreCase))
                {
                    batchCounter++;
                    lastKey = key;
                }
                item["Batch"] = batchCounter;
            }

        }

        public static void RefreshOwner()
        {
            foreach (DataRow datarow in Files.Rows)
            {
                datarow["Owner"] = GetOwner(datarow);
            }
        }

        public static void RefreshOwner(DataRow dr)
        {
            dr["Owner"] = GetOwner(dr);
        }

        public static string GetOwner(DataRow datarow)
        {
            // The ini sits inside the data directory; Read gives "" when the file or key is
            // absent, which means unowned.
            IniFile iniFile = new IniFile(Path.Combine((string)datarow["FilePath"], (string)datarow["FileName"], _superCellIniFile));
            return iniFile.Read("Owner");
        }

        public static bool IsOwnedByMe(DataRow datarow)
        {
            return GetOwner(datarow).Equals(MainForm.DomainAndUsername, StringComparison.InvariantCultureIgnoreCase);
        }
        public static void SetOwner(string datafile, string owner)
        {
            IniFile iniFile = new IniFile(Path.Combine(datafile, _superCellIniFile));
            string ownerFound = iniFile.Read("Owner");
            // Writes without asking when there is no owner or the stored owner matches the current
            // user exactly, with case counting here. Otherwise it prompts: Yes overwrites, No
            // leaves the file alone, Cancel leaves it and raises SetOwnerCancelled.
            if (String.IsNullOrWhiteSpace(ownerFound) || ownerFound.Equals(MainForm.DomainAndUsername))
            {
                iniFile.Write("Owner", owner);
            }
            else
            {
                switch (System.Windows.Forms.MessageBox.Show(
                    MainForm.Mainform,
                    "Overrule owner '" + ownerFound + "' of file\r\n" + datafile,
                    System.Windows.Forms.Application.ProductName,
                    System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                    System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1
                    ))
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        iniFile.Write("Owner", owner);
                        break;
                    case System.Windows.Forms.DialogResult.Cancel:
                        SetOwnerCancelled = true;
                        break;
                }

            }
        }
        public static void SetOwner(DataRow datarow)
        {
            SetOwner(Path.Combine((string)datarow["FilePath"], (string)datarow["FileName"]), MainForm.DomainAndUsername);
        }

        public static void Release(DataRow datarow)
        {
            // Releasing writes an empty owner through the same path, so releasing a directory
            // owned by someone else prompts too.
            SetOwner(Path.Combine((string)datarow["FilePath"], (string)datarow["FileName"]), string.Empty);
        }

        public static string GetProposedBatchFile(DataRow datarow)
        {
            return GetProposedBatchFile((string)datarow["FilePath"], (string)datarow["SampleNumber"], (string)datarow["Separation"], (string)datarow["CompoundSet"]);
        }
        private static string GetProposedBatchFile(string dataPath, string samplenumber, string separation, string compoundSet)
        {
            // Example: path P, sample "123", separation "A", compound set "B", user u gives
            // P\QuantResults\123_A_B_u.batch.bin; nothing checks that it exists.
            return Path.Combine(
                    dataPath,
                    "QuantResults",
                    samplenumber + "_" + separation + "_" + compoundSet + "_" + MainForm.UserName + ".batch.bin"
                );
        }

        private static string GetProposedMethod(string separation, string compoundSet)
        {
            // An exact "<separation>_<compoundSet>.m" folder in MethodFolder wins. Otherwise the
            // first directory matching "<separation>_<compoundSet>_*.m" in enumeration order is
            // used, and "" when neither exists. A missing MethodFolder makes the enumeration
            // throw.
            string method = Path.Combine(Settings1.Default.MethodFolder, $"{separation}_{compoundSet}.m");
            if (Directory.Exists(method))
            {
                return method;
            }
            method = Directory.EnumerateDirectories(Settings1.Default.MethodFolder, $"{separation}_{compoundSet}_*.m").FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(method))
            {
                return method;
            }
            return "";
        }

        public static string GetProposedMethod(DataRow datarow)
        {
            return GetProposedMethod((string)datarow["Separation"], (string)datarow["CompoundSet"]);
        }
    }


}
