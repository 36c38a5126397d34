using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class SerializationHelper
	{
		/// <summary>
		/// Writes the members of the value's runtime type, so a value passed as a base type or
		/// interface keeps all its data; the reader names the type to read back.
		/// </summary>
		public static string SerializeToJsonString<T>(T data)
		{
			var serializer = new DataContractJsonSerializer(data?.GetType() ?? typeof(T));
			using (var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, data);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T DeserializeFromJsonString<T>(string json)
		{
			var serializer = new DataContractJsonSerializer(typeof(T));
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
			{
				return (T)serializer.ReadObject(stream);
			}
		}

		/// <summary>
		/// Data contract XML of the value as type T.
		/// </summary>
		public static string SerializeToString<T>(T data, bool indent)
		{
			var builder = new StringBuilder();
			using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = indent }))
			{
				new DataContractSerializer(typeof(T)).WriteObject(writer, data);
			}

			return builder.ToString();
		}

		public static T DeserializeFromString<T>(string xml)
		{
			using (var reader = XmlReader.Create(new StringReader(xml)))
			{
				return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
			}
		}
	}
}
