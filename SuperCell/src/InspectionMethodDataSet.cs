/*
 * Holds one table, Methods, whose two string columns pair an inspection method with a method code,
 * and whose rows read a null cell as an empty string.
 */
using System.Data;

namespace SuperCell;

/// <summary>
/// Typed dataset of the inspection-method map: which LIMS inspection methods belong to a method code.
/// </summary>
public class InspectionMethodDataSet : DataSet
{
    public MethodsDataTable Methods { get; }

    public InspectionMethodDataSet()
    {
        DataSetName = "InspectionMethodDataSet";
        Methods = new MethodsDataTable();
        Tables.Add(Methods);
    }

    public class MethodsDataTable : DataTable
    {
        public MethodsDataTable() : base("Methods")
        {
            Columns.Add("InspectionMethod", typeof(string));
            Columns.Add("MethodCode", typeof(string));
        }

        /// <summary>
        /// Clone and Copy build the new table through CreateInstance and NewRow through
        /// NewRowFromBuilder, so without these overrides they would give a plain DataTable or
        /// DataRow and a cast to MethodsRow would fail.
        /// </summary>
        protected override DataTable CreateInstance() => new MethodsDataTable();
        protected override System.Type GetRowType() => typeof(MethodsRow);
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new MethodsRow(builder);
    }

    public class MethodsRow : DataRow
    {
        internal MethodsRow(DataRowBuilder builder) : base(builder) { }

        public string InspectionMethod
        {
            // A DBNull cell reads as "", so a getter cannot tell a null cell from an empty one.
            get => IsNull("InspectionMethod") ? "" : (string)this["InspectionMethod"];
            set => this["InspectionMethod"] = value;
        }

        public string MethodCode
        {
            get => IsNull("MethodCode") ? "" : (string)this["MethodCode"];
            set => this["MethodCode"] = value;
        }
    }
}
