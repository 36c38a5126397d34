using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;

namespace BelraRia.EDiscovery.Collectors.Common.FileMetadata
{
	/// <summary>
	/// Data container to determine which metadata / properties of a (local) file need to be collected.
	/// This helps to prevent unnecessary operations (which could fail if inaccessible; e.g. timestamps of external harddrive or a SQL instance, which can't connect remotely)
	/// </summary>
	public class FilePropertiesToRetrieve : IFilePropertiesToRetrieve
	{
		private readonly IDictionary<string, string> filePropertiesToRetrieve;

		public FilePropertiesToRetrieve(IDictionary<string, string> filePropertiesToRetrieve)
		{
			this.filePropertiesToRetrieve = filePropertiesToRetrieve;
		}

		public bool RetrieveOriginalFolder => CollectorHelper.MetaDataNeeded(filePropertiesToRetrieve, CollectorHelper.RetrieveOriginalFolder);
		public bool RetrieveCreatedTimeStamp => CollectorHelper.MetaDataNeeded(filePropertiesToRetrieve, CollectorHelper.RetrieveCreatedTimeStamp);
		public bool RetrieveModifiedTimeStamp => CollectorHelper.MetaDataNeeded(filePropertiesToRetrieve, CollectorHelper.RetrieveModifiedTimeStamp);
		public bool RetrieveAccessedTimeStamp => CollectorHelper.MetaDataNeeded(filePropertiesToRetrieve, CollectorHelper.RetrieveAccessedTimeStamp);
		public bool RetrieveSize => CollectorHelper.MetaDataNeeded(filePropertiesToRetrieve, CollectorHelper.RetrieveSize);
		public bool RetrieveAttributes => CollectorHelper.MetaDataNeeded(filePropertiesToRetrieve, CollectorHelper.RetrieveAttributes);
	}
}
