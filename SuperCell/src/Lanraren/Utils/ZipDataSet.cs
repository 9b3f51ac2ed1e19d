/*
 * Stores a DataSet as a binary-serialized entry named dataset.bin inside a zip archive and reads
 * it back, deserializing through DataSetBinder.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lanraren.Utils
{
    static public class ZipDataSet
    {
        public static DataSet ReadFromZip(string filename)
        {
            using (var archive = ZipFile.OpenRead(filename))
            {
                // Takes the first entry whose name contains dataset.bin; an archive without one
                // yields null.
                var entry = archive.Entries.FirstOrDefault(e => e.Name.Contains("dataset.bin"));
                if (entry == null)
                    return null;
                return ReadBinary(entry.Open());
            }
        }
        static private DataSet ReadBinary(Stream stream)
        {
            var formatter = new BinaryFormatter { Binder = new DataSetBinder() };
            return (DataSet)formatter.Deserialize(stream);
        }
        static public void WriteAsZip(this DataSet dataset, string filename)
        {
            // Create mode makes a new archive, and ZipFile.Open fails if the file already exists.
            using (var archive = ZipFile.Open(filename, ZipArchiveMode.Create))
            {
                var entry = archive.CreateEntry("dataset.bin");
                dataset.WriteBinary(entry.Open());
            }
        }
        static private void WriteBinary(this DataSet dataset, Stream stream)
        {
            // Makes the DataSet write its tables in binary form rather than XML.
            dataset.RemotingFormat = SerializationFormat.Binary;
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, dataset);
        }
    }
}
