// Stand-in for the platform's collecting job description (Processors.Interface): the setting values
// the host hands to CollectorBase.CollectFolder.
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public class CollectingFolder
    {
        public Dictionary<string, string> Settings { get; set; }
    }
}
