// Stand-in for the quantitation host's BatchDataSet: a batch opened from, or saved to, its file
// (<batch folder>/QuantResults/<batch file name>). The file holds this DataSet's XML with its schema.
using System.Collections;
using System.Data;
using System.IO;
using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF;

namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative
{
    public class BatchDataSet : QuantitationDataSet, IBatchDataSet
    {
        public BatchDataSet(AppCommandContext context)
        {
        }

        IDataTable IBatchDataSet.TargetCompoundTable => (TargetCompoundDataTable)Tables["TargetCompound"];

        public void OpenBatchTable(string batchFolder, string batchFileName, bool readOnly)
        {
            var file = new DataSet();
            file.ReadXml(Path.Combine(batchFolder, "QuantResults", batchFileName), XmlReadMode.ReadSchema);
            Merge(file, false, MissingSchemaAction.Ignore);
            foreach (DictionaryEntry entry in file.ExtendedProperties)
                ExtendedProperties[entry.Key] = entry.Value;
        }

        public void SaveBatchTable(string batchFolder, string batchFileName)
        {
            string folder = Path.Combine(batchFolder, "QuantResults");
            Directory.CreateDirectory(folder);
            WriteXml(Path.Combine(folder, batchFileName), XmlWriteMode.WriteSchema);
        }
    }
}
