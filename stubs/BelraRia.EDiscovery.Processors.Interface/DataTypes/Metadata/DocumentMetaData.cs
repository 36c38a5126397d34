// Stand-in for the platform's document metadata (Processors.Interface.DataTypes.Metadata): common
// properties of a document plus one named section of properties per file.
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata
{
    public class DocumentMetaData
    {
        public MetaDataVersion Version { get; set; } = MetaDataVersion.Version1;

        public PropertySet Common { get; private set; } = new PropertySet(null);

        public List<PropertySet> SectionList { get; private set; } = new List<PropertySet>();

        /// <summary>
        /// Adds an empty section with the given name and returns it.
        /// </summary>
        public PropertySet CreateSection(string name)
        {
            var section = new PropertySet(name);
            SectionList.Add(section);
            return section;
        }

        /// <summary>
        /// A deep copy: changing the copy's properties or sections leaves this one unchanged.
        /// </summary>
        public DocumentMetaData Clone()
        {
            return new DocumentMetaData
            {
                Version = Version,
                Common = Common.Clone(),
                SectionList = SectionList.Select(s => s.Clone()).ToList()
            };
        }
    }

    /// <summary>
    /// Version1 is the first layout that records which properties are inherited.
    /// </summary>
    public enum MetaDataVersion
    {
        Version1 = 1
    }
}
