/*
 * Pairs the file reference used in record error messages with the descriptor that names each
 * record's fields; both are set once and never change.
 */
namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder
{
	public class DataRecordContext
	{
		public string FileReference { get; }
		public RecordDescriptor RecordDescriptor { get; }

		public DataRecordContext(string fileReference, RecordDescriptor recordDescriptor)
		{
			FileReference = fileReference;
			RecordDescriptor = recordDescriptor;
		}
	}
}
