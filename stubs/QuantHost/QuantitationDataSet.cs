// Stand-in for the quantitation host's QuantitationDataSet: the batch tables, their keys and relations, and typed
// Batch and TargetCompound rows that survive DataTable.Copy() and binary serialization.
using System;
using System.Data;
using System.Runtime.Serialization;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF;

namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative
{
    /// <summary>
    /// Builds a data set of six batch tables, each keyed by a short BatchID and then its own short
    /// id columns, with Calibration also keyed by LevelName. Relations link Batch to TargetCompound
    /// and TargetCompound to Calibration on those keys. AddTable must run first for each table,
    /// since AddColumns, Columns and the relations look up its key columns by name. Batch and
    /// TargetCompound override CreateInstance, GetRowType and NewRowFromBuilder, so copies and new
    /// rows keep their typed row classes.
    /// </summary>
    public class QuantitationDataSet : DataSet
    {
        public QuantitationDataSet() : base("QuantitationDataSet")
        {
            DataTable batch = AddTable(new BatchDataTable(), "SampleID");
            AddColumns(batch, typeof(string), "DataFileName", "AcqMethodFileName", "SampleName", "SampleInformation", "Comment");
            AddColumns(batch, typeof(DateTime), "AcqDateTime");
            AddColumns(batch, typeof(double), "Dilution", "ISTDDilution", "SampleAmount", "TotalSampleAmount");
            AddColumns(batch, typeof(short), "CalibrationReferenceSampleID");

            DataTable compound = AddTable(new TargetCompoundDataTable(), "SampleID", "CompoundID");
            AddColumns(compound, typeof(string), "CompoundName", "CompoundGroup", "CompoundType", "UserAnnotation", "CurveFit", "CurveFitOrigin", "CurveFitFormula", "Transition");
            AddColumns(compound, typeof(short), "ISTDCompoundID", "PrimaryHitPeakID");
            AddColumns(compound, typeof(double), "ISTDConcentration", "RetentionTime", "MZ", "LimitOfQuantitation");
            AddColumns(compound, typeof(bool), "QuantitateByHeight");

            DataTable peak = AddTable(new DataTable("Peak"), "SampleID", "CompoundID", "PeakID");
            AddColumns(peak, typeof(double), "Area", "Height", "TargetResponse", "CalculatedConcentration", "RetentionTime", "FullWidthHalfMaximum");
            AddColumns(peak, typeof(bool), "ManuallyIntegrated");

            DataTable qualifier = AddTable(new DataTable("TargetQualifier"), "SampleID", "CompoundID", "QualifierID");
            AddColumns(qualifier, typeof(double), "MZ", "RelativeResponse");
            AddColumns(qualifier, typeof(string), "Transition");

            DataTable peakQualifier = AddTable(new DataTable("PeakQualifier"), "SampleID", "CompoundID", "QualifierID", "PeakID");
            AddColumns(peakQualifier, typeof(double), "Area", "Height", "QualifierResponseRatio", "FullWidthHalfMaximum");
            AddColumns(peakQualifier, typeof(bool), "ManuallyIntegrated");

            DataTable calibration = AddTable(new DataTable("Calibration"), "SampleID", "CompoundID");
            AddColumns(calibration, typeof(string), "LevelName", "CalibrationType");
            AddColumns(calibration, typeof(double), "LevelConcentration", "LevelResponse");
            AddColumns(calibration, typeof(bool), "LevelEnable");
            calibration.PrimaryKey = [.. calibration.PrimaryKey, calibration.Columns["LevelName"]];

            Relations.Add("FK_Batch_TargetCompound", Columns(batch, "BatchID", "SampleID"), Columns(compound, "BatchID", "SampleID"));
            Relations.Add("FK_TargetCompound_Calibration", Columns(compound, "BatchID", "SampleID", "CompoundID"), Columns(calibration, "BatchID", "SampleID", "CompoundID"));
        }

        /// <summary>
        /// Adds the table with a short BatchID column and the given short id columns, which together form its
        /// primary key.
        /// </summary>
        private DataTable AddTable(DataTable table, params string[] ids)
        {
            Tables.Add(table);
            AddColumns(table, typeof(short), ["BatchID", .. ids]);
            table.PrimaryKey = Columns(table, ["BatchID", .. ids]);
            return table;
        }

        private static void AddColumns(DataTable table, Type type, params string[] names)
        {
            foreach (string name in names)
                table.Columns.Add(name, type);
        }

        private static DataColumn[] Columns(DataTable table, params string[] names)
        {
            return Array.ConvertAll(names, name => table.Columns[name]);
        }

        [Serializable]
        public class BatchDataTable : DataTable
        {
            public BatchDataTable() : base("Batch") { }
            protected BatchDataTable(SerializationInfo info, StreamingContext context) : base(info, context) { }
            protected override DataTable CreateInstance() => new BatchDataTable();
            protected override Type GetRowType() => typeof(BatchRow);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new BatchRow(builder);
        }

        public class BatchRow : DataRow
        {
            internal BatchRow(DataRowBuilder builder) : base(builder) { }
            public string DataFileName => this["DataFileName"] as string;
        }

        [Serializable]
        public class TargetCompoundDataTable : DataTable, IDataTable
        {
            public TargetCompoundDataTable() : base("TargetCompound") { }
            protected TargetCompoundDataTable(SerializationInfo info, StreamingContext context) : base(info, context) { }
            protected override DataTable CreateInstance() => new TargetCompoundDataTable();
            protected override Type GetRowType() => typeof(TargetCompoundRow);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new TargetCompoundRow(builder);
            IDataRow[] IDataTable.Select(string filter) => Array.ConvertAll(Select(filter), row => (IDataRow)row);
        }

        public class TargetCompoundRow : DataRow, IDataRow
        {
            internal TargetCompoundRow(DataRowBuilder builder) : base(builder) { }
            public short BatchID => (short)this["BatchID"];
            public short SampleID => (short)this["SampleID"];
            public string CompoundName => this["CompoundName"] as string;
            public string CompoundGroup => this["CompoundGroup"] as string;
            public bool IsCompoundGroupNull() => IsNull("CompoundGroup");
        }
    }
}
