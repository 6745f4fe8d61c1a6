/*
 * Writes any value to a file through one of three serializers: BinaryFormatter, XmlSerializer, or
 * DataContractSerializer producing indented XML. Each method opens the path with FileMode.Create,
 * which creates the file or truncates an existing one. Each also uses FileShare.None, which keeps
 * other openers out until the stream is disposed. TypeHelper's ReadFrom methods read these files
 * back and must use the matching serializer and type.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Helpers.Extensions
{
	public static class THelper
	{
		#region public static void WriteToBinaryFile<T>(this T value,
		public static void WriteToBinaryFile<T>(this T value, string filePath)
		{
			BinaryFormatter formatter = new BinaryFormatter();

			using(FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				formatter.Serialize(stream, value);
				stream.Flush();
			}
		}
		#endregion

		#region public static void WriteToXmlFile<T>(this T value,
		public static void WriteToXmlFile<T>(this T value, string filePath)
		{
			// Built from the compile-time T, so a file written here is read back by
			// ReadFromXmlFile given that same type.
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

			using(FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				serializer.Serialize(stream, value);
				stream.Flush();
			}
		}
		#endregion

		#region public static void WriteToXmlFileViaDataContract<T>(this T value,
		public static void WriteToXmlFileViaDataContract<T>(this T value, string filePath)
		{
			System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));

			using(FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				System.Xml.XmlWriterSettings writerSettings = new System.Xml.XmlWriterSettings();
				// Keeps the writer from closing the stream; the using block disposes the stream
				// instead.
				writerSettings.CloseOutput = false;
				writerSettings.Indent = true;

				System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, writerSettings);

				serializer.WriteObject(writer, value);
				// The writer is never disposed, so this flush is what pushes its buffered XML into
				// the stream before the stream closes.
				writer.Flush();
			}
		}
		#endregion
	}
}
