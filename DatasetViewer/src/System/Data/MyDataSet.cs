/*
 * Reads and writes whole DataSets with BinaryFormatter. WriteBinary sets binary remoting format
 * before serializing, and WriteAsZip stores that output as one fast-compressed part of a new
 * package file. ReadFromFile deserializes a plain file stream through ReadBinary, whose formatter
 * resolves types through DataSetBinder.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Runtime.Serialization.Formatters.Binary;

namespace System.Data
{
	public static class MyDataSet
	{
		public static DataSet ReadBinary(Stream stream)
		{
			var formatter = new BinaryFormatter { Binder = new DataSetBinder() };
			return (DataSet)formatter.Deserialize(stream);
		}
		public static void WriteAsZip(this DataSet dataset, string filename)
		{
			var name = "dataset.bin";
			using (var package = Package.Open(filename, FileMode.Create))
			{
				var url = $@".\{name}";
				var uri = PackUriHelper.CreatePartUri(new Uri($@"/{url}", UriKind.Relative));
				var part = package.CreatePart(uri, "application/octet-stream", CompressionOption.Fast);
				dataset.WriteBinary(part.GetStream());
			}
		}
		public static void WriteBinary(this DataSet dataset, Stream stream)
		{
			dataset.RemotingFormat = SerializationFormat.Binary;
			var formatter = new BinaryFormatter();
			formatter.Serialize(stream, dataset);
		}
		public static DataSet ReadFromFile(string s)
		{
			// The file stream is disposed whether deserialization returns or throws.
			using (var reader = File.OpenRead(s))
				return ReadBinary(reader);
		}
	}
}
