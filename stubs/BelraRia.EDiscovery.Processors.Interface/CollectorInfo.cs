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
            SupportsConcurrency = supportsConcurrency;
        }

        public string Name { get; }
        public string Description { get; }
        public bool SupportsConcurrency { get; }

        public List<SettingInfo> SettingNames { get; } = new List<SettingInfo>();
    }
}
