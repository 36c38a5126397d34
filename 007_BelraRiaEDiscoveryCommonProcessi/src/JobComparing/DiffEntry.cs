/*
 * Pairs a job's current action record with the expected one and a difference kind, for
 * data-contract serialization.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelraRia.EDiscovery.Common.Processing.JobComparing
{
	[DataContract]
	[KnownType(typeof(JobDiffEntry))]
	public class DiffEntry
	{
		[DataMember]
		public JobDiffEntry CurrentJobEntry { get; set; }

		[DataMember]
		public JobDiffEntry CorrectJobEntry { get; set; }

		[DataMember]
		public EntryType EntryType { get; set; }
	}
}
