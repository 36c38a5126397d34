using System.Collections.Generic;
using System.ServiceModel;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    /// <summary>
    /// Location status.
    /// </summary>
    [TypeScriptEnum]
    public enum LocationStatus : short
    {
        /// <summary>
        /// Unknown location status.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 100% complete, without errors.
        /// </summary>
        Completed = 1,

        /// <summary>
        /// 100% complete, but with errors.
        /// </summary>
        Failed = 2,

        /// <summary>
        /// Location processing has been canceled.
        /// </summary>
        Canceled = 3,

        /// <summary>
        /// It is processing. Not 100% complete yet.
        /// </summary>
        InProgress = 4
    }

    /// <summary>
    /// CRUD operations with <see cref="LocationDto"/>.
    /// </summary>
    [ServiceContract]
    public interface ILocationManagementClient
    {
        /// <summary>
        /// Gives data about new location.
        /// </summary>
        /// <param name="processingMatterId">Processing service matter id.</param>
        /// <param name="requestDto">Request data to create new location.</param>
        /// <returns>Data about new location.</returns>
        [OperationContract]
        LocationCreateResponseDto LocationCreate(int processingMatterId, LocationCreateRequestDto requestDto);

        /// <summary>
        /// Gives all locations.
        /// </summary>
        /// <param name="processingMatterId">Processing service matter id.</param>
        /// <returns>All stored locations.</returns>
        [OperationContract]
        IEnumerable<LocationWithStatsDto> LocationReadAll(int processingMatterId);

        /// <summary>
        /// Gets all available location types.
        /// </summary>
        /// <param name="processingMatterId">Processing service matter id.</param>
        /// <returns>All available location types.</returns>
        [OperationContract]
        IEnumerable<LocationTypeDto> GetCloudUploadLocationTypes(int processingMatterId);

        /// <summary>
        /// Gets a particular location type.
        /// </summary>
        /// <param name="processingMatterId">Processing service matter id.</param>
        /// <param name="locationTypeId">Location id.</param>
        /// <returns>Location type by id.</returns>
        [OperationContract]
        LocationTypeDto GetCloudUploadLocationType(int processingMatterId, long locationTypeId);

        /// <summary>
        /// This validates performer settings against a location type and returns the result as a
        /// string. It takes no matter id, unlike the cloud upload operations below it.
        /// </summary>
        [OperationContract]
        string ValidateLocationSettings(long locationTypeId, Dictionary<string, string> performerSettings);


        /// <summary>
        /// This reads the cloud upload settings for one location type within a processing matter.
        /// The matter id is an int here, while the location type id is a long.
        /// </summary>
        [OperationContract]
        LocationSettingsReadResponseDto GetCloudUploadLocationSettings(int processingMatterId, long locationTypeId);

        /// <summary>
        /// This writes the supplied settings and returns the resulting settings in the same
        /// response shape as the read operation, so callers can refresh from the reply.
        /// </summary>
        [OperationContract]
        LocationSettingsReadResponseDto UpdateCloudUploadLocationSettings(int processingMatterId, long locationTypeId, Dictionary<string, string> settings);

        /// <summary>
        /// The flag chooses whether configured values are loaded while the settings are merged.
        /// Because the dictionary keys are SettingInfoDto objects, lookups depend on that type's
        /// equality rules.
        /// </summary>
        [OperationContract]
        Dictionary<SettingInfoDto, string> UpdateLocationSettings(long locationTypeId, Dictionary<SettingInfoDto, string> performerSettings, Dictionary<string, string> dynamicSettings, bool loadConfigValues);
    }
}
