/*
 * Turns the collector's string-keyed configuration into typed settings and describes those
 * settings in a CollectorInfo. InitConnectionInfo reads impersonation and the web request timeout.
 * InitSettings reads paging, retry and parallelism numbers, family mode, sources, queries,
 * well-known target fields and metadata hash fields, then calls InitFields for the collected and
 * ignored field lists. Both initializers write into one shared LrCollectorPerformanceSettings
 * instance, and every public property of the settings class has a private setter filled by these
 * methods. GetCollectorInfo lists the setting keys with their types and editors, and two static
 * builders turn queries or source-to-matter maps back into XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Web.Script.Serialization;
using BelraRia.EDiscovery.Collectors.LegalReview.Metadata;
using BelraRia.EDiscovery.Collectors.LegalReview.Util;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Processing;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using Constants = BelraRia.EDiscovery.Collectors.LegalReview.Settings.Constants;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Settings
{
    /// <summary>
    /// Properties stay at their defaults (false, null or zero) until InitConnectionInfo and
    /// InitSettings have run; nothing here enforces that order, but each method fills a separate
    /// set of properties.
    /// </summary>
    public class LegalReviewCollectorSettings
    {
        public bool ImpersonateServiceUser { get; private set; }
        
        /// <summary>
        /// ScriptIgnore keeps the token out of JavaScriptSerializer output, so serializing these
        /// settings does not expose it.
        /// </summary>
        [ScriptIgnore]
        public string ImpersonationSecurityToken { get; private set; }
        
        public FamilyCollectionMode FamilyMode { get; private set; }
        public bool CollectUsingDownloadMethod { get; private set; }
        /// <summary>
        /// Each FieldName is trimmed and lowercased by InitFields, so comparisons against it should
        /// use lower-case names.
        /// </summary>
        public List<CollectedFieldInfo> FieldsToCollect { get; private set; }
        /// <summary>
        /// Names are trimmed and lowercased, the same form as FieldsToCollect.
        /// </summary>
        public List<string> FieldsToIgnore { get; private set; }
        public bool CollectAllAwailableFieldsExceptIgnored { get; private set; }

        public LegalReviewSourceList LegalReviewSources { get; private set; }
        public QueryList Queries { get; private set; }

        /// <summary>
        /// Mappings from the well-known data items as they appear in the LegalReview source matter with the fields
        /// of the target matter
        /// </summary>
        public TargetMatterWellKnownFieldNames TargetMatterWellKnownFields { get; private set; }
        /// <summary>
        /// Lower-case field names. A value of only separators, such as ";;", leaves this list empty
        /// rather than using the defaults.
        /// </summary>
        public List<string> OverriddenMetadataHashFields { get; private set; }
        /// <summary>
        /// Created once with the settings object and exposed without a setter, so both initializers
        /// and every reader share the same instance.
        /// </summary>
        public LrCollectorPerformanceSettings PerformanceSettings { get;  } = new LrCollectorPerformanceSettings();
        
        /// <summary>
        /// Reads only connection-related values; the rest of the configuration is handled by
        /// InitSettings.
        /// </summary>
        public void InitConnectionInfo(Dictionary<string, string> config)
        {
	        ImpersonateServiceUser = config.GetBooleanValue(Constants.ImpersonateServiceUser, throwIfNotExist: true, defaultValue: true);
	        // The security token is read only when the service user is not impersonated, so it is
	        // required just in that case and stays null otherwise.
	        if (!ImpersonateServiceUser)
	        { 
		        ImpersonationSecurityToken = config.GetStringValue(Constants.ImpersonationSecurityToken, throwIfNotExist: true); 
	        }
	        
	        PerformanceSettings.WebRequestTimeout = config.GetIntegerValue(Constants.WebRequestTimeout, throwIfNotExist: true, defaultValue: 60);
        }
        /// <summary>
        /// Reading order matters: ResultPageSize must be set before
        /// DocumentPages_BufferRecordsCount, whose default depends on it.
        /// </summary>
        public void InitSettings(Dictionary<string, string> config)
        {
			PerformanceSettings.ResultPageSize = config.GetIntegerValue(Constants.ResultPageSize, throwIfNotExist: true, defaultValue: 1000);
			PerformanceSettings.RetryIntervalInSeconds = config.GetDoubleValue(Constants.RetryIntervalInSeconds, throwIfNotExist: true, defaultValue: 10);
	        PerformanceSettings.RetryTotalInMinutes = config.GetDoubleValue(Constants.RetryTotalInMinutes, throwIfNotExist: true, defaultValue: 15);
	        
			// The default is capped at 10000. With ResultPageSize 1000 the default is 1000; with
			// ResultPageSize 50000 it becomes 10000.
			PerformanceSettings.DocumentPages_BufferRecordsCount = config.GetIntegerValue(Constants.DocumentPages_BufferRecordsCount, throwIfNotExist: true, defaultValue: Math.Min(10000, PerformanceSettings.ResultPageSize));
            
			PerformanceSettings.DocumentFound_MaxDegreeOfParallelism = config.GetIntegerValue(Constants.DocumentFound_MaxDegreeOfParallelism, throwIfNotExist: true, defaultValue: 8);
			PerformanceSettings.DocumentFound_BoundedCapacity =	config.GetIntegerValue(Constants.DocumentFound_BoundedCapacity, throwIfNotExist: true, defaultValue: 100);
			
			PerformanceSettings.CopyFiles_MaxDegreeOfParallelism = config.GetIntegerValue(Constants.CopyFiles_MaxDegreeOfParallelism, throwIfNotExist: true, defaultValue: 8);
			PerformanceSettings.CopyFiles_BoundedCapacity = config.GetIntegerValue(Constants.CopyFiles_BoundedCapacity, throwIfNotExist: true, defaultValue: 100);
			
			PerformanceSettings.DocumentCollect_MaxDegreeOfParallelism = config.GetIntegerValue(Constants.DocumentCollect_MaxDegreeOfParallelism, throwIfNotExist: true, defaultValue: 8);
			PerformanceSettings.DocumentCollect_BoundedCapacity =	config.GetIntegerValue(Constants.DocumentCollect_BoundedCapacity, throwIfNotExist: true, defaultValue: 1000);
			
			PerformanceSettings.Locations_MaxDegreeOfParallelism = config.GetIntegerValue(Constants.Locations_MaxDegreeOfParallelism, throwIfNotExist: true, defaultValue: 4);
            
            
			// The null-coalescing fallback to NoFamily covers only a null value; an empty string
			// still reaches Enum.Parse.
			var familyModeString = config.GetStringValue(Constants.FamilyMode, throwIfNotExist: true) ?? FamilyCollectionMode.NoFamily.ToString();
			// Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name.
			// It also accepts numeric text, so "2" gives EntireFamily.
			FamilyMode = (FamilyCollectionMode)Enum.Parse(typeof(FamilyCollectionMode), familyModeString);

			CollectUsingDownloadMethod = config.GetBooleanValue(Constants.CollectUsingDownloadMethod, defaultValue: false, throwIfNotExist: true);

			CollectAllAwailableFieldsExceptIgnored = config.GetBooleanValue(Constants.CollectAllAwailableFieldsExceptIgnored, throwIfNotExist: true, defaultValue: true);

			LegalReviewSources = LegalReviewSourceList.CreateFromXml(config.GetStringValue(Constants.LegalReviewSources, throwIfNotExist: true));
			Queries = QueryList.CreateFromXml(config.GetStringValue(Constants.Queries, throwIfNotExist: true));
			// Each XPath below takes the first field element, at any depth, whose Name attribute
			// matches, and copies its IndexFieldName attribute.
			var xRoot = XElement.Parse(config.GetStringValue(Constants.TargetMatterWellKnownFields, throwIfNotExist: false));
			TargetMatterWellKnownFields = new TargetMatterWellKnownFieldNames
			{
				SourceFamily = xRoot.XPathSelectElement("//field[@Name='SourceFamily']").GetAttributeValue("IndexFieldName"),
				SourceExtractionPath = xRoot.XPathSelectElement("//field[@Name='SourceExtractionPath']").GetAttributeValue("IndexFieldName"),
				SourceExtractionPathMimeTypes = xRoot.XPathSelectElement("//field[@Name='SourceExtractionPathMimeTypes']").GetAttributeValue("IndexFieldName"),
			};
			// InitFields throws if the extracted-properties or ignored-fields sections are absent,
			// so those errors surface after the settings above are already assigned.
			InitFields(config);
			var overridden = config.GetStringValue(Constants.OverriddenMetadataHashFields, throwIfNotExist: true);
			// An empty or missing value falls back to three default hash fields; entries are split
			// on ';', each is trimmed and lowercased and empty ones are dropped.
			if (overridden.IsNullOrEmpty()) { overridden = "zz_lr_uri;zz_lr_matter_id;source_ep"; }
			// Example: "Source_EP; ;Custom" splits into "Source_EP", " ", "Custom"; the blank
			// entry survives RemoveEmptyEntries but becomes empty after trimming and is dropped,
			// giving "source_ep" and "custom".
			OverriddenMetadataHashFields = overridden
				.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => s.SafeTrimLower())
				.Where(s => s.IsNotNullOrEmpty())
				.ToList();
        }

		/// <summary>
		/// Static, so the host can obtain the collector's name, description and setting list
		/// without an instance or any configuration.
		/// </summary>
		public static CollectorInfo GetCollectorInfo()
        {
	        // Combo-box options keyed by the enum name, with the display text from
	        // FamilyCollectionModeNames.GetName. WithChildren is passed to ExceptOne, so the
	        // editor offers NoFamily, EntireFamily and WithParents, while InitSettings still
	        // accepts any enum name.
	        var familyModes = Enum.GetValues(typeof(FamilyCollectionMode)).Cast<FamilyCollectionMode>()
		        .ExceptOne(FamilyCollectionMode.WithChildren)
		        .ToDictionary(v => v.ToString(), FamilyCollectionModeNames.GetName);

	        return new CollectorInfo("BelraRia LegalReview Collector", "Collects documents from a BelraRia LegalReview Matter", true)
	        {
		        SettingNames =
		        {
			        new SettingInfo(Constants.LegalReviewSources, SettingType.Xml, "SourceMattersSelector", flags: SettingFlags.AskDuringForeachProcessor),
			        new SettingInfo(Constants.Queries, SettingType.Xml, "QueriesSelector"),
			        new SettingInfo(Constants.FamilyMode, SettingType.String, SettingEditors.ComboBox, FamilyCollectionMode.NoFamily.ToString(), options: familyModes, description: "Choose whether you want the family of the matching documents to be collected as well.", displayName: "Family Expansion"),
					new SettingInfo(Constants.ImpersonateServiceUser, SettingType.Bool, SettingEditors.CheckBoxEditor, flags: SettingFlags.AskDuringForeachProcessor),
					new SettingInfo(Constants.ImpersonationSecurityToken, SettingType.String, "CredentialsSelector", flags: SettingFlags.AskDuringForeachProcessor, description: "Specify the credentials to be used for data extraction."),
					new SettingInfo(Constants.CollectUsingDownloadMethod, SettingType.Bool, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.WebRequestTimeout, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.ResultPageSize, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.CollectAllAwailableFieldsExceptIgnored, SettingType.Bool, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(CollectorSettings.SettingExtractedProperties, SettingType.String, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.IgnoredFields, SettingType.String, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.TargetMatterWellKnownFields, SettingType.String, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.RetryTotalInMinutes, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.RetryIntervalInSeconds, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.DocumentPages_BufferRecordsCount, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.DocumentFound_MaxDegreeOfParallelism, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.DocumentFound_BoundedCapacity, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.CopyFiles_MaxDegreeOfParallelism, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.CopyFiles_BoundedCapacity, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.DocumentCollect_MaxDegreeOfParallelism, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.DocumentCollect_BoundedCapacity, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.Locations_MaxDegreeOfParallelism, SettingType.Int, SettingEditors.NoneItIsConfigSetting),
					new SettingInfo(Constants.OverriddenMetadataHashFields, SettingType.String, SettingEditors.NoneItIsConfigSetting)
				}
	        };
        }
		/// <summary>
		/// Both sections are checked with ContainsKey first, so a missing key fails with a message
		/// naming that key instead of a failure deeper in parsing.
		/// </summary>
		private void InitFields(Dictionary<string, string> settings)
		{
			if (!settings.ContainsKey(CollectorSettings.SettingExtractedProperties))
			{
				throw new Exception("LegalReview Collector: " + CollectorSettings.SettingExtractedProperties + " configuration section is required");
			}

			// Only properties of type LegalReviewCollectorProperty are kept; OfType drops any
			// other property kinds the extractor returns.
			var extractedProperties = LegalReviewCollectorMetadataExtractor.CreateMetaDataExtractor(settings
				.GetStringValue(CollectorSettings.SettingExtractedProperties, throwIfNotExist: false))
				.Properties
				.OfType<LegalReviewCollectorProperty>()
				.ToList();

			// The name is normalized, while the alias and format are taken unchanged. A property
			// named " DocTitle " is stored as "doctitle".
			FieldsToCollect = extractedProperties
				.Select(f => new CollectedFieldInfo
				{
					FieldName = f.Name.Trim().ToLower(),  
					CollectionAlias = f.IndexFieldName,
					Format = f.FormatDst
				}).ToList();

			if (!settings.ContainsKey(Constants.IgnoredFields))
			{
				throw new Exception("LegalReview Collector: " + Constants.IgnoredFields + " configuration section is required");
			}

			var fieldsToIgnoreXml = settings.GetStringValue(Constants.IgnoredFields, throwIfNotExist: false);
			// XPath element names are case-sensitive, so only elements named exactly Field, at any
			// depth, are read. Example: a Field element whose name attribute is " Custodian "
			// yields "custodian".
			FieldsToIgnore = XElement.Parse(fieldsToIgnoreXml)
				.XPathSelectElements("//Field")
				.Select(f => f.GetAttributeValue("name"))
				.Select(f => f.Trim().ToLower())
				.ToList();
		}

		/// <summary>
		/// Wraps each raw query string in its own Query and serializes the list with
		/// QueryList.ToXml, the same list type InitSettings parses from the Queries setting. An
		/// empty sequence gives a list with no queries.
		/// </summary>
		public static string BuildQueriesConfigXml(IEnumerable<string> queries)
		{
			return QueryList.ToXml(new QueryList{Queries = queries.Select(q => new Query { RawQuery = q }).ToList()});
		}

		public static string BuildSourcesConfigXml(IDictionary<string, IEnumerable<long>> sourceUrlToMatterIdsDic)
		{
			return LegalReviewSourceList.ToXml( new LegalReviewSourceList
			{
				Items = sourceUrlToMatterIdsDic.Select(kv => new LegalReviewSource{Uri = kv.Key, Matters = kv.Value.ToList()}).ToList()
			});
		}
    }

    /// <summary>
    /// Mutable holder for tuning values. InitConnectionInfo sets WebRequestTimeout and InitSettings
    /// sets the rest; until then every value is zero.
    /// </summary>
    public class LrCollectorPerformanceSettings
    {
	    public int WebRequestTimeout { get; set; }
	    public int ResultPageSize{ get; set; }
	    /// <summary>
	    /// Kept as doubles because InitSettings reads both retry values with GetDoubleValue,
	    /// defaulting to 10 seconds and 15 minutes.
	    /// </summary>
	    public double RetryIntervalInSeconds { get; set; }
	    public double RetryTotalInMinutes  { get; set; }
	    /// <summary>
	    /// Defaults to the smaller of 10000 and ResultPageSize.
	    /// </summary>
	    public int DocumentPages_BufferRecordsCount  { get; set; }
	    /// <summary>
	    /// The parallelism and capacity values below come in pairs per stage; their defaults are 8
	    /// and 100 for DocumentFound and CopyFiles, and 8 and 1000 for DocumentCollect.
	    /// </summary>
	    public int DocumentFound_MaxDegreeOfParallelism  { get; set; }
	    public int DocumentFound_BoundedCapacity { get; set; }
	    public int CopyFiles_MaxDegreeOfParallelism  { get; set; }
	    
        /// <summary>
        /// BufferBlock size, where buffered items can be sitting due to MaxDegreeOfParallelism limitations
        /// </summary>
	    public int CopyFiles_BoundedCapacity { get; set; }
	    public int DocumentCollect_MaxDegreeOfParallelism { get; set; }
	    
        /// <summary>
        ///  BufferBlock size, where buffered items can be sitting due to MaxDegreeOfParallelism limitations
        /// </summary>
	    public int DocumentCollect_BoundedCapacity  { get; set; }
	    /// <summary>
	    /// Defaults to 4 and has no matching capacity setting.
	    /// </summary>
	    public int Locations_MaxDegreeOfParallelism { get; set; }
    }
}

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    /// <summary>
    /// Parsed by name from configuration in InitSettings; the declaration order also fixes the
    /// numeric values that Enum.Parse accepts, from NoFamily as 0 to WithParents as 3.
    /// </summary>
    public enum FamilyCollectionMode
    {
        NoFamily, 
		WithChildren, 
		EntireFamily,
		WithParents
    }
}
