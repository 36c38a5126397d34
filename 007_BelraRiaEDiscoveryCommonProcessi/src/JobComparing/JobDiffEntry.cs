using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelraRia.EDiscovery.Common.Processing.JobComparing
{
	/// <summary>
	/// One action record of a job as used in a job comparison.
	/// </summary>
	[DataContract]
	public class JobDiffEntry
	{
		[DataMember]
		public long JobId { get; set; }

		[DataMember]
		public long ActionId { get; set; }

		[DataMember]
		public long DocumentId { get; set; }

		[DataMember]
		public int ActionStatus { get; set; }

		[DataMember]
		public string FileName { get; set; }
	}
}
