// Stand-in for the quantitation host's console program: runs a quant script (QuantConsole.exe /script="file") by
// reading the values it sets (DataPath, BatchFileName, DataFiles, Method) and doing its steps on stand-in formats.
// Method folder: method.xml, a DataSet XML of TargetCompound, TargetQualifier and Calibration rows without BatchID/SampleID.
// Data folder: AcqData/sequence.xml, first Sequence row, whose fields named like Batch columns fill the sample's row;
// AcqData/peaks.csv, a header line, then MZ,RetentionTime,Area,Height,FullWidthHalfMaximum per peak.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative;

namespace QuantConsole
{
    internal static class Program
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private static int Main(string[] args)
        {
            string script = args.First(a => a.StartsWith("/script=", StringComparison.OrdinalIgnoreCase)).Substring(8).Trim('"');
            var values = Regex.Matches(File.ReadAllText(script), @"string(\[\])?\s+(\w+)\s*=\s*@""([^""]*)""").Cast<Match>()
                .ToDictionary(m => m.Groups[2].Value, m => m.Groups[3].Value);
            string[] dataFiles = values["DataFiles"].Split(',');

            // QuantNewBatchTable, QuantImportSamplesFromWorklist, QuantOpenAndApplyMethodFromFile, QuantAnalyze, QuantSaveBatchTable
            var batch = new BatchDataSet(new AppCommandContext());
            for (short sampleId = 0; sampleId < dataFiles.Length; sampleId++)
                ImportSample(batch, dataFiles[sampleId], sampleId);
            ApplyMethod(batch, values["Method"]);
            for (short sampleId = 0; sampleId < dataFiles.Length; sampleId++)
                Analyze(batch, dataFiles[sampleId], sampleId);
            batch.SaveBatchTable(values["DataPath"], values["BatchFileName"]);
            var context = new AppCommandContext();
            context.OpenBatch(values["DataPath"], values["BatchFileName"]);
            new CmdQuantitate(context, 0).Do();
            new CmdSaveBatchTable(context, 0).Do();
            return 0;
        }

        private static void ImportSample(BatchDataSet batch, string dataFile, short sampleId)
        {
            DataTable table = batch.Tables["Batch"];
            DataRow row = table.NewRow();
            var sequence = new DataSet();
            sequence.ReadXml(Path.Combine(dataFile, "AcqData", "sequence.xml"));
            DataRow info = sequence.Tables["Sequence"].Rows[0];
            foreach (DataColumn column in info.Table.Columns)
                if (table.Columns.Contains(column.ColumnName) && !string.IsNullOrEmpty(info[column] as string))
                    row[column.ColumnName] = Convert.ChangeType(info[column], table.Columns[column.ColumnName].DataType, Invariant);
            row["BatchID"] = 0;
            row["SampleID"] = sampleId;
            row["CalibrationReferenceSampleID"] = sampleId;
            row["DataFileName"] = Path.GetFileName(dataFile);
            table.Rows.Add(row);
        }

        /// <summary>
        /// Copies the method's rows to every sample of the batch.
        /// </summary>
        private static void ApplyMethod(BatchDataSet batch, string methodFolder)
        {
            var method = new BatchDataSet(new AppCommandContext()) { EnforceConstraints = false };
            method.ReadXml(Path.Combine(methodFolder, "method.xml"), XmlReadMode.IgnoreSchema);
            foreach (DataRow sample in batch.Tables["Batch"].Rows)
                foreach (string name in new[] { "TargetCompound", "TargetQualifier", "Calibration" })
                    foreach (DataRow source in method.Tables[name].Rows)
                    {
                        DataRow row = batch.Tables[name].NewRow();
                        row.ItemArray = source.ItemArray;
                        row["BatchID"] = 0;
                        row["SampleID"] = sample["SampleID"];
                        batch.Tables[name].Rows.Add(row);
                    }
        }

        /// <summary>
        /// Takes each compound's and qualifier's peak (same MZ, nearest retention time within 0.1 min) as PeakID 0; the
        /// host's CmdQuantitate then calculates the concentrations.
        /// </summary>
        private static void Analyze(BatchDataSet batch, string dataFile, short sampleId)
        {
            double[][] peaks = File.ReadAllLines(Path.Combine(dataFile, "AcqData", "peaks.csv")).Skip(1).Where(l => l.Trim() != "")
                .Select(l => l.Split(',').Select(v => double.Parse(v, Invariant)).ToArray()).ToArray();
            DataRow[] compounds = batch.Tables["TargetCompound"].Select("SampleID=" + sampleId);
            foreach (DataRow compound in compounds)
            {
                double[] peak = FindPeak(peaks, compound);
                if (peak == null)
                    continue;
                int quant = (bool)compound["QuantitateByHeight"] ? 3 : 2;
                compound["PrimaryHitPeakID"] = 0;
                DataRow peakRow = NewPeakRow(batch.Tables["Peak"], compound, peak);
                peakRow["RetentionTime"] = peak[1];
                peakRow.Table.Rows.Add(peakRow);
                string filter = string.Format("SampleID={0} AND CompoundID={1}", sampleId, compound["CompoundID"]);
                foreach (DataRow qualifier in batch.Tables["TargetQualifier"].Select(filter))
                {
                    double[] qualifierPeak = FindPeak(peaks, qualifier, (double)compound["RetentionTime"]);
                    if (qualifierPeak == null)
                        continue;
                    DataRow qualifierRow = NewPeakRow(batch.Tables["PeakQualifier"], compound, qualifierPeak);
                    qualifierRow["QualifierID"] = qualifier["QualifierID"];
                    qualifierRow["QualifierResponseRatio"] = 100 * qualifierPeak[quant] / peak[quant];
                    qualifierRow.Table.Rows.Add(qualifierRow);
                }
            }
        }

        private static double[] FindPeak(double[][] peaks, DataRow signal, double? retentionTime = null)
        {
            double mz = (double)signal["MZ"], rt = retentionTime ?? (double)signal["RetentionTime"];
            return peaks.Where(p => Math.Abs(p[0] - mz) < 0.5 && Math.Abs(p[1] - rt) < 0.1).OrderBy(p => Math.Abs(p[1] - rt)).FirstOrDefault();
        }

        /// <summary>
        /// A new Peak or PeakQualifier row (PeakID 0) of the compound with the peak's areas and width.
        /// </summary>
        private static DataRow NewPeakRow(DataTable table, DataRow compound, double[] peak)
        {
            DataRow row = table.NewRow();
            row["BatchID"] = 0;
            row["SampleID"] = compound["SampleID"];
            row["CompoundID"] = compound["CompoundID"];
            row["PeakID"] = 0;
            row["Area"] = peak[2];
            row["Height"] = peak[3];
            row["FullWidthHalfMaximum"] = peak[4];
            row["ManuallyIntegrated"] = false;
            return row;
        }
    }
}
