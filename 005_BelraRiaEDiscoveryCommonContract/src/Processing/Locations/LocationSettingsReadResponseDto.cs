/*
 * Response for reading location settings: descriptions of the setting controls and the setting
 * values as string key-value pairs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationSettingsReadResponseDto
    {
        [DataMember]
        public IEnumerable<SettingInfoDto> SettingsControls { get; set; }

        [DataMember]
        public Dictionary<string, string> Settings { get; set; }
    }
}
