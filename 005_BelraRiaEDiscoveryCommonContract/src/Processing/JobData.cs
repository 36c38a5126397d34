using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Used for better performance when JobServer get job data from Cloud DB
    /// </summary>
    [DataContract]
    [KnownType(typeof(LocationData))]
    [KnownType(typeof(PerformerData))]
    [KnownType(typeof(MatterSettingsDto))]
    public class JobData
    {
        /// <summary>
        /// Indicates whether job corresponding to current object exists in DB or not.
        /// </summary>
        [DataMember]
        public bool IsJobExists { get; private set; }

        /// <summary>
        /// EDDS job id.
        /// </summary>
        [DataMember]
        public long JobId { get; private set; }

        /// <summary>
        /// Tenant ID used for Cloud DB persistence.
        /// </summary>
        [DataMember]
        public Guid TenantId { get; private set; }

        /// <summary>
        /// EDDS matter version ID.
        /// </summary>
        [DataMember]
        public long MatterVersionId { get; private set; }

        /// <summary>
        /// EDDS matter ID.
        /// </summary>
        [DataMember]
        public long MatterId { get; private set; }

        /// <summary>
        /// EDDS matter name.
        /// </summary>
        [DataMember]
        public string MatterName { get; private set; }

        /// <summary>
        /// EDDS matter short index name.
        /// </summary>
        [DataMember]
        public string IndexShortName { get; private set; }

        /// <summary>
        /// Path to shared location in matter.
        /// </summary>
        [DataMember]
        public string SharedLocation { get; private set; }

        /// <summary>
        /// Sources from Job locations.
        /// </summary>
        [DataMember]
        public Dictionary<long, LocationData> Locations { get; private set; }

        /// <summary>
        /// Performers from Job DB.
        /// </summary>
        [DataMember]
        public Dictionary<long, PerformerData> Performers { get; private set; }

        /// <summary>
        /// Share of recollection document hashes at which the hash cache is switched on; it is only
        /// carried here and is never checked against a range.
        /// </summary>
        [DataMember]
        public double RecollectionDocumentHashCacheActivationThreshold { get; private set; }

        /// <summary>
        /// Settings from Matter.
        /// </summary>
        [DataMember]
        public MatterSettingsDto MatterSettings { get; private set; }

        /// <summary>
        /// Set once through the constructor; the empty job leaves it false.
        /// </summary>
        [DataMember]
        public bool IsFirstJobInMatter { get; private set; }

        /// <summary>
        /// Copy of Job.ProcessingDefinitionXml
        /// </summary>
        [DataMember]
        public string ProcessingFilterRulesDefinitionXml { get; set; }

        /// <summary>
        /// Copy of MatterVersion.ProcessingDefinitionXml
        /// </summary>
        [DataMember]
        public string ProcessDefinitionXml { get; set; }

        /// <summary>
        /// True - when job can access shared location.
        /// False - when job does not have access to shared location.
        /// </summary>
        [DataMember]
        public bool IsSharedLocationAvailable { get; set; }

        /// <summary>
        /// Publicly settable, unlike most members, so a caller can change the nesting limit after
        /// construction.
        /// </summary>
        [DataMember]
        public int MaxNestedActions { get; set; }

        /// <summary>
        /// Timeout in milliseconds for a single performer action; zero on the empty job.
        /// </summary>
        [DataMember]
        public int PerformerActionExecutionTimeoutMs { get; private set; }

        /// <summary>
        /// Default empty job. Should be used instead of using null when JobData cannot be received from Cloud DB
        /// </summary>
        public static readonly JobData EmptyJob = new JobData();

        /// <summary>
        /// Only builds EmptyJob, so IsJobExists is false and every collection and string stays
        /// null.
        /// </summary>
        private JobData()
        {
            IsJobExists = false;
        }

        /// <summary>
        /// Stores the dictionaries and settings as given, without copying or null checks.
        /// </summary>
        public JobData(long jobId, Guid tenantId, long matterVersionId, long matterId, string matterName, string sharedLocation, string indexShortName, Dictionary<long, LocationData> locations, Dictionary<long, PerformerData> performers, double recollectionDocumentHashCacheActivationThreshold, MatterSettingsDto matterSettings, int maxNestedActions, string processingFilterRulesDefinitionXml, string processDefinitionXml, bool isFirstJobInMatter, int performerActionExecutionTimeoutMs)
        {
            // IndexShortName is assigned further down; the order of the assignments does not
            // matter.
            JobId = jobId;
            TenantId = tenantId;
            MatterVersionId = matterVersionId;
            MatterId = matterId;
            MatterName = matterName;
            SharedLocation = sharedLocation;
            Locations = locations;
            Performers = performers;
            RecollectionDocumentHashCacheActivationThreshold = recollectionDocumentHashCacheActivationThreshold;
            MaxNestedActions = maxNestedActions;
            IndexShortName = indexShortName;
            MatterSettings = matterSettings;

            ProcessingFilterRulesDefinitionXml = processingFilterRulesDefinitionXml;
            ProcessDefinitionXml = processDefinitionXml;
            IsFirstJobInMatter = isFirstJobInMatter;
            // Only this constructor marks a job as existing, which is how callers tell real data
            // from EmptyJob.
            IsJobExists = true;
            PerformerActionExecutionTimeoutMs = performerActionExecutionTimeoutMs;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // No separator follows MatterVersionId, so an id of 42 prints as "MatterVersionId42".
            return $"Matter Info:{Environment.NewLine}MatterVersionId{MatterVersionId}{Environment.NewLine}MatterId:{MatterId}{Environment.NewLine}MatterName:{MatterName}";
        }

        /// <summary>
        /// Adds location data into DTO if it does not exist
        /// </summary>
        /// <param name="id">Id of source</param>
        /// <param name="data">Data about source</param>
        public void AddLocation(long id, LocationData data)
        {
            // Change collection
            Dictionary<long, LocationData> locations = Locations.ToDictionary(d => d.Key, d => d.Value);

            // Check if there is no needed value
            if (!locations.ContainsKey(id))
            {
                // Add
                locations[id] = data;
            }

            // assign result
            Locations = locations;
        }
    }
}
