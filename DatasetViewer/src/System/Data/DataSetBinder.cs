using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace System.Data
{
	/// <summary>
	/// Lets a BinaryFormatter make only what a DataSet saved by WriteBinary holds: the DataSet, its tables
	/// and their property collections and enums, simple values and the collections the rows are kept in.
	/// Any other type stops the read. SuperCell builds this file in too.
	/// </summary>
	sealed class DataSetBinder : SerializationBinder
	{
		static readonly Type[] Values = { typeof(string), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan),
			typeof(Guid), typeof(DBNull), typeof(Version), typeof(ArrayList), typeof(BitArray), typeof(Hashtable) };

		public override Type BindToType(string assemblyName, string typeName)
		{
			var type = Type.GetType(typeName + ", " + assemblyName, true);
			if (type == typeof(DataSet))
				return typeof(CheckedDataSet);
			var element = type;
			while (element.HasElementType)
				element = element.GetElementType();
			if (element.IsPrimitive || element.IsEnum || Values.Contains(element) || element.FullName == "System.UnitySerializationHolder"
				|| typeof(DataTable).IsAssignableFrom(element) || element.Assembly == typeof(DataSet).Assembly && !typeof(DataSet).IsAssignableFrom(element))
				return type;
			throw new SerializationException("A saved DataSet does not hold " + typeName + ".");
		}

		/// <summary>
		/// DataSet keeps each table's schema in a stream of its own and reads it with a BinaryFormatter of
		/// its own (false: a table of a DataSet), so the binder reads those streams first. Saved again, this is a plain DataSet.
		/// </summary>
		[Serializable]
		sealed class CheckedDataSet : DataSet
		{
			CheckedDataSet(SerializationInfo info, StreamingContext context) : base(Checked(info, context), context) { }

			static SerializationInfo Checked(SerializationInfo info, StreamingContext context)
			{
				foreach (SerializationEntry entry in info)
					if (entry.Name.StartsWith("DataSet.Tables_") && entry.Value is byte[] table)
						new BinaryFormatter(null, new StreamingContext(context.State, false)) { Binder = new DataSetBinder() }
							.Deserialize(new MemoryStream(table));
				return info;
			}

			public override void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				base.GetObjectData(info, context);
				info.SetType(typeof(DataSet));
			}
		}
	}
}
