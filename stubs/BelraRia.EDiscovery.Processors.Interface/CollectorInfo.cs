// Stand-in for the platform's collector description (Processors.Interface): name, description and
// the settings the host asks the user for.
using System.Collections.Generic;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public class CollectorInfo
    {
        public CollectorInfo(string name, string description, bool supportsConcurrency)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }
        public string Description { get; }

        public List<SettingInfo> SettingNames { get; } = new List<SettingInfo>();
    }
}
