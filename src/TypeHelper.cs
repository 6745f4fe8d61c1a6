/*
 * Reflection and file helpers keyed on a Type: locating the assembly folder, indexing fields by
 * name, and reading objects back from binary, XmlSerializer or DataContract files written by
 * THelper. The read methods open the file with FileMode.Open, so a missing file throws. They also
 * use FileShare.Read, so other readers may share the file while writers are shut out. Each read
 * method returns object, and the caller casts it.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Helpers.Extensions
{
	public static class TypeHelper
	{
		#region public static string AssemblyFolderPath(this Type type)
		public static string AssemblyFolderPath(this Type type)
		{
			if(type == null) throw(new ArgumentNullException("type", "The 'type' argument is required to get an assembly folder path."));

			return(AssemblyHelper.FolderPath(type.Assembly));
		}
		#endregion

		#region public static Dictionary<string, FieldInfo>
		public static Dictionary<string, FieldInfo> FieldInfoByName(this Type dataType)
		{
			// Defaults to every public and non-public, static and instance field that the
			// reflection call returns.
			return(dataType.FieldInfoByName(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance));
		}

		public static Dictionary<string, FieldInfo> FieldInfoByName(this Type dataType, BindingFlags bindings)
		{
			if(dataType == null) throw(new ArgumentNullException("dataType"));

			Dictionary<string, FieldInfo> result = new Dictionary<string, FieldInfo>();

			string fieldInfoName;

			// Dictionary.Add throws ArgumentException if GetFields yields the same name twice;
			// names that StringHelper.IsNullOrEmpty flags are left out.
			foreach(FieldInfo fieldInfo in dataType.GetFields(bindings))
			{
				fieldInfoName = fieldInfo.Name;
				if(StringHelper.IsNullOrEmpty(fieldInfoName)) continue;
				result.Add(fieldInfoName, fieldInfo);
			}

			return(result);
		}
		#endregion

		#region public static object ReadFromBinaryFile(this Type type, string filePath)
		public static object ReadFromBinaryFile(this Type type, string filePath)
		{
			// Unlike the null check in AssemblyFolderPath, this one throws ArgumentException
			// rather than ArgumentNullException.
			if(type == null) throw(new ArgumentException("The argument must not be null.", "type"));

			BinaryFormatter formatter = new BinaryFormatter();

			using(FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// BinaryFormatter rebuilds the object graph from the type information stored in
				// the stream.
				return(formatter.Deserialize(stream));
			}
		}
		#endregion

		#region public static object ReadFromXmlFile(this Type type, string filePath)
		public static object ReadFromXmlFile(this Type type, string filePath)
		{
			if(type == null) throw(new ArgumentException("The argument must not be null.", "type"));

			// Must be built for the same type that THelper.WriteToXmlFile used as T, or
			// deserializing the root element fails.
			XmlSerializer serializer = new XmlSerializer(type);

			using(FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return(serializer.Deserialize(stream));
			}
		}
		#endregion

		#region public static object ReadFromXmlFileViaDataContract(this Type type, string filePath)
		public static object ReadFromXmlFileViaDataContract(this Type type, string filePath)
		{
			if(type == null) throw(new ArgumentException("The argument must not be null.", "type"));

			// Uses the same type the writer used; ReadObject reads straight from the file stream.
			DataContractSerializer serializer = new DataContractSerializer(type);

			using(FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return(serializer.ReadObject(stream));
			}
		}
		#endregion
	}
}
