/*
 * Writes a diagnostic snapshot of a document query response to a text file. Dumper.DumpResponse
 * copies the response's field names and, for each record, its match flag and raw values into the
 * DumpResponse and DumpRecordData contracts. It then serializes that object to a string and writes
 * it to disk.
 */
using System.IO;
using System.Web.Script.Serialization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;
using System.Runtime.Serialization.Json;
using System;
using BelraRia.EDiscovery.Review.API.ClientLibrary;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Helpers
{
	[DataContract]
	public class DumpResponse
	{
		[DataMember]
		public string[] Fields { get; set;}
		[DataMember]
		public DumpRecordData[] Records { get; set; }
	}

	/// <summary>
	/// Values is an object array, so the data contract serializer must be told which runtime
	/// element types it may meet; it rejects types not listed here.
	/// </summary>
	[DataContract]
	[KnownTypeAttribute(typeof(FieldValueInfo[]))]
	[KnownTypeAttribute(typeof(FieldValueInfo))]
	[KnownTypeAttribute(typeof(ProductionDocumentInfoFieldValue[]))]
	[KnownTypeAttribute(typeof(ProductionDocumentInfoFieldValue))]
	[KnownTypeAttribute(typeof(object[]))]
	public class DumpRecordData
	{
		[DataMember]
		public object[] Values { get; set; }

		[DataMember]
		public bool IsMatched { get; set; }
	}

	public class Dumper
	{
		public static void DumpResponse(GetDocumentsResponse response)
		{
			DumpResponse dump = new DumpResponse
			{
				Fields = response.Fields,
				Records = response.Records.Select(r => new DumpRecordData { IsMatched = r.IsMatched, Values = r.GetAllRawValues() }).ToArray()
			};

			string output = SerializationHelper.SerializeToString<DumpResponse>(dump, false);

			// Each call writes a separate file named with a new GUID, so repeated dumps do not
			// overwrite one another. The target folder must already exist, or WriteAllText throws.
			File.WriteAllText(string.Format(@"c:\\T\{0}.txt", Guid.NewGuid()), output);
		}
	}
}
