// Stand-in for the platform's interface of collectors whose settings depend on other setting values
// (Processors.Interface).
using System.Collections.Generic;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public interface IUpdateableSettingsCollector
    {
        Dictionary<SettingInfo, string> UpdateSettings(Dictionary<SettingInfo, string> currentSettings, Dictionary<string, string> dynamicSettingValues);
    }
}
