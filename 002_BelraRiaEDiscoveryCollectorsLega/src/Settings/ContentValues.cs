/*
 * Holds the setting key names that the collector looks up, as read-only static strings, plus a
 * plain holder for three configurable target-matter field names.
 */
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Settings
{
    public static class Constants
	{
		/// <summary>
		/// These are static readonly fields rather than consts, so dependent assemblies read the
		/// text at run time instead of baking it in when they compile.
		/// </summary>
		public static readonly string ImpersonateServiceUser = "ImpersonateServiceUser";
		public static readonly string ImpersonationSecurityToken = "ImpersonationSecurityToken";
		public static readonly string WebRequestTimeout = "WebRequestTimeout";

		/// <summary>
		/// The constant name and the key text differ here: LegalReviewSources maps to the entry
		/// "Sources".
		/// </summary>
		public static readonly string LegalReviewSources = "Sources";
		public static readonly string Queries = "Queries";
		public static readonly string ResultPageSize = "ResultPageSize";
		public static readonly string FamilyMode = "FamilyMode";
		public static readonly string CollectUsingDownloadMethod = "CollectUsingDownloadMethod";
		/// <summary>
		/// The key text must match the settings entry character for character, including its
		/// spelling.
		/// </summary>
		public static readonly string CollectAllAwailableFieldsExceptIgnored = "CollectAllAwailableFieldsExceptIgnored";
		public static readonly string IgnoredFields = "IgnoredFields";
		public static readonly string TargetMatterWellKnownFields = "TargetMatterWellKnownFields";
        public static readonly string RetryIntervalInSeconds = "RetryIntervalInSeconds";
		public static readonly string RetryTotalInMinutes = "RetryTotalInMinutes";

		/// <summary>
		/// The keys below group by stage prefix, with a parallelism key and a capacity key per
		/// stage. Locations has only a parallelism key, and DocumentPages has only a buffer count.
		/// </summary>
		public static readonly string DocumentPages_BufferRecordsCount = "DocumentPages_BufferRecordsCount";

		public static readonly string DocumentFound_MaxDegreeOfParallelism = "DocumentFound_MaxDegreeOfParallelism";
		public static readonly string DocumentFound_BoundedCapacity = "DocumentFound_BoundedCapacity";

		public static readonly string CopyFiles_MaxDegreeOfParallelism = "CopyFiles_MaxDegreeOfParallelism";
		public static readonly string CopyFiles_BoundedCapacity = "CopyFiles_BoundedCapacity";

		public static readonly string DocumentCollect_MaxDegreeOfParallelism = "DocumentCollect_MaxDegreeOfParallelism";
		public static readonly string DocumentCollect_BoundedCapacity = "DocumentCollect_BoundedCapacity";

		public static readonly string Locations_MaxDegreeOfParallelism = "Locations_MaxDegreeOfParallelism";

		public static readonly string OverriddenMetadataHashFields = "OverriddenMetadataHashFields";
	}

	/// <summary>
	/// Mutable holder with public setters. Each of the three names stays null until it is assigned.
	/// </summary>
	public class TargetMatterWellKnownFieldNames
	{
		public string SourceFamily { get; set; }
		public string SourceExtractionPath { get; set; }
		public string SourceExtractionPathMimeTypes { get; set; }
	}
}
