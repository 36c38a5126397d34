// Stand-in for the platform's metadata extension methods (Processors.Interface.Processors.MetaData).
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Processors.Interface.Processors.MetaData
{
    public static class PropertySetExtensions
    {
        /// <summary>
        /// Sets a value taken over from a parent document; it is marked inherited, so it can be
        /// told apart from (and removed without touching) the document's own values.
        /// </summary>
        public static void SetInheritedProperty(this PropertySet propertySet, string name, string value)
        {
            propertySet.SetValue(name, value, true);
        }
    }
}
