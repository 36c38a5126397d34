/*
 * Six read-only flags, each saying whether one piece of file metadata should be collected.
 */
namespace BelraRia.EDiscovery.Collectors.Common.FileMetadata
{
	public interface IFilePropertiesToRetrieve
	{
		bool RetrieveOriginalFolder { get; }
		bool RetrieveCreatedTimeStamp { get; }
		bool RetrieveModifiedTimeStamp { get; }
		bool RetrieveAccessedTimeStamp { get; }
		bool RetrieveSize { get; }
		bool RetrieveAttributes { get; }
	}
}
