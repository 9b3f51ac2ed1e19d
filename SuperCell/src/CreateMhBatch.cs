/*
 * Runs one batch through an external quantitation console without waiting for it. The row-based
 * Execute turns a data row and file list into a data path, batch name, method file and
 * comma-joined file list. It then calls the string-based Execute, which writes a script, clears
 * old result files and starts the console on that script. Count goes up after each start and down
 * when a process exits.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

namespace SuperCell
{
    public class CreateMhBatch
    {
        /// <summary>
        /// Changed only through Interlocked, since Exited handlers run off the calling thread.
        /// </summary>
        public static int Count = 0;

        public static void Execute(int index, DataRow datarow, List<string> fileNameList)
        {
            string path = (string)datarow["FilePath"];
            string name = (string)datarow["BatchName"];
            string method = (string)datarow["Method"];
            String methodFile = Path.Combine(Settings1.Default.MethodFolder, method);
            string fileList = "";
            // For example, path D:\data with a.d and b.d gives D:\data\a.d,D:\data\b.d, and an
            // empty list gives an empty string.
            foreach (var filename in fileNameList)
                fileList += Path.Combine(path, filename) + ",";
            fileList = fileList.TrimEnd(',');
            // The caller's list is emptied here once its names are joined.
            fileNameList.Clear();

            string directory = Path.Combine(path, "QuantResults");
            Directory.CreateDirectory(directory);
            // This does five write-and-delete rounds on a scratch file, and each failure is
            // swallowed after a 10 ms pause, so the loop neither throws nor ends early.
            for (int i = 0; i < 5; i++)
            {
                string filename = Path.Combine(directory, "temp.txt");
                try
                {
                    File.WriteAllText(filename, string.Format("{0:yyyyMMddHHmmssfff}", DateTime.Now));
                }
                catch { System.Threading.Thread.Sleep(10); }
                try { File.Delete(filename); }
                catch { System.Threading.Thread.Sleep(10); }
            }

            Execute(index, path, name, fileList, methodFile);
        }

        public static void Execute(int index, string dataPath, String batchFileName, String dataFileList, string methodFile)
        {
            // create script with full parameters
            const string format = @"
//! <script>
//!  <reference>System.Xml.dll</reference>
//!  <reference>System.Data.dll</reference>
//!  <reference>System.Data.DataSetExtensions.dll</reference>
//!  <reference>System.Drawing.dll</reference>
//!  <reference>System.Windows.Forms.dll</reference>
//!  <reference>Quantitation.dll</reference>
//!  <reference>OutlierDetector.dll</reference>
//!  <import>System</import>
//!  <import>System.Text</import>
//!  <import>System.Drawing</import>
//!  <import>System.Collections.Generic</import>
//!  <import>System.Windows.Forms</import>
//!  <import>System.Data.DataSetExtensions</import>
//!  <import>System.Data</import>
//!  <import>System.IO</import>
//!  <import>System.Xml</import>
//!  <import>Agilent.MassSpectrometry.DataAnalysis.Quantitative</import>
//!  <import>Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF</import>
//! </script>
string DataPath=@""{0}"";
string BatchFileName=@""{1}"";
QuantNewBatchTable(DataPath,BatchFileName,true);
string[] DataFiles = @""{2}"".Split(',');
QuantImportSamplesFromWorklist(DataFiles,0);
string Method = @""{3}"";
QuantOpenAndApplyMethodFromFile(Method);
QuantAnalyze(0);
QuantSaveBatchTable(0);
";
            // The format has no braces besides the four placeholders, so a literal brace added to
            // the script would need doubling.
            string script = string.Format(format, dataPath, batchFileName, dataFileList, methodFile);

            // delete batch file to make sure Quant overwrites it
            string filename = Path.Combine(dataPath, "QuantResults", batchFileName);
            if (File.Exists(filename))
                File.Delete(filename);

            // delete audit file to make sure Quant creates it again
            string auditName = Regex.Replace(batchFileName, @".batch.bin$", ".audit.xml", RegexOptions.IgnoreCase);
            filename = Path.Combine(dataPath, "QuantResults", auditName);
            if (File.Exists(filename))
                File.Delete(filename);
            File.Delete(filename);

            // save script in file
            string fileNameExe = Path.Combine(Path.GetTempPath(), string.Format("supercell-{0}.quant.script", index));
            File.WriteAllText(fileNameExe, script);

            // create process
            string fileName = Path.Combine(Program.MassHunterPath, @"bin", @"QuantConsole.exe");
            string arguments = "/nologo /script=\"" + fileNameExe + "\"";
            Process proc = new Process();
            proc.StartInfo.FileName = fileName;
            proc.StartInfo.Arguments = arguments;
            proc.StartInfo.CreateNoWindow = false;
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            // This later assignment wins, so the process starts directly, not through the shell.
            proc.StartInfo.UseShellExecute = false;
            // Without this, Exited is never raised and Count never goes down.
            proc.EnableRaisingEvents = true;
            proc.Exited += (sender, e) =>
            {
                Interlocked.Decrement(ref CreateMhBatch.Count);
                proc.Dispose();
            };

            proc.Start();
            // If Start throws, Count is not raised, and otherwise Execute returns as soon as the
            // process has started.
            Interlocked.Increment(ref Count);
        }
    }
}
