/*
 * Turns an object into a Base64 string through .NET binary formatting and back, for subclasses
 * that keep collections inside a text field. On the way back, every type name in the data goes
 * through a binder that accepts only generic collections, string, int, bool and EnemySaveDataItem,
 * and throws SerializationException for any other name.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveDataSerializer
{
	protected static string Serialize<T>(T obj)
	{
		var bf = new BinaryFormatter();
		var ms = new MemoryStream();
		bf.Serialize(ms, obj);
		return System.Convert.ToBase64String(ms.ToArray());
	}
	protected static T Deserialize<T>(string str)
	{
		var bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		var ms = new MemoryStream(System.Convert.FromBase64String(str));
		return (T)bf.Deserialize(ms);
	}

	/// <summary> セーブデータに含まれる型のみ復元を許可する </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName.StartsWith("System.Collections.Generic.")
				|| typeName == "System.String"
				|| typeName == "System.Int32"
				|| typeName == "System.Boolean"
				|| typeName == typeof(EnemySaveDataItem).FullName)
			{
				// Rebuilds the assembly-qualified name so Type.GetType can resolve the accepted
				// type.
				return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
			}
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
}
