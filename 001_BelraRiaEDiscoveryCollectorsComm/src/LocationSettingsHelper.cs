/*
 * Turns raw string settings into typed values using the setting list of a CollectorInfo. Required
 * names are checked first; then every listed setting is parsed from its given or default text into
 * a dictionary keyed by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;

namespace BelraRia.EDiscovery.Collectors.Common
{
    public static class LocationSettingsHelper
    {
        public static IDictionary<string, object> ParseSettings(IDictionary<string, string> settings, CollectorInfo info)
        {
            var results = new Dictionary<string, object>();
            // A setting is required when its DefaultValue is null. All missing ones go into one
            // exception message, one name per line.
            var missingRequiredSetting = info.SettingNames
                .Where(setting => setting.DefaultValue == null && !settings.ContainsKey(setting.Name))
                .ToArray();

            if (missingRequiredSetting.Any())
                throw new CollectorException(
                    missingRequiredSetting.Aggregate(new StringBuilder("Missing required arguments: ").AppendLine(),
                        (s, missingSetting) => s.AppendLine(missingSetting.Name)).ToString());

            foreach (var setting in info.SettingNames)
            {
                if (!settings.TryGetValue(setting.Name, out string value))
                {
                    value = setting.DefaultValue;
                }
                // Keys in settings that info does not list are ignored.
                results[setting.Name] = setting.Parse(value);
            }
            return results;
        }
    }
}
