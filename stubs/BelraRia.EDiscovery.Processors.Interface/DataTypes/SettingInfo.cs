// Stand-in for the platform's setting description (Processors.Interface.DataTypes): one setting a
// plug-in declares, with its type, editor, default, flags and possible values; the host edits the
// same instances in place and uses them as dictionary keys (reference identity).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Processors.Interface.DataTypes
{
    public class SettingInfo
    {
        public SettingInfo(string name, SettingType type, string editor = null, string defaultValue = null, SettingFlags flags = 0,
            Dictionary<string, string> options = null, string description = null, string displayName = null)
        {
            Name = name;
            Type = type;
            Editor = editor;
            DefaultValue = defaultValue;
            Flags = flags;
            // The options offered by a choice editor: key is the stored value, value the shown text.
            PossibleValues = options == null
                ? new List<DataPair<string, string>>()
                : options.Select(o => new DataPair<string, string>(o.Key, o.Value)).ToList();
        }

        public string Name { get; }
        public SettingType Type { get; }
        public string Editor { get; }
        public string DefaultValue { get; }
        public SettingFlags Flags { get; set; }
        public List<DataPair<string, string>> PossibleValues { get; set; }
        public bool IsValueRequired { get; set; }

        /// <summary>
        /// The value as its setting type: string, int, bool, XElement or DateRange (the XML form
        /// DataContractJsonSerializer reads). A null value stays null.
        /// </summary>
        public object Parse(string value)
        {
            if (value == null)
            {
                return null;
            }

            switch (Type)
            {
                case SettingType.Int:
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case SettingType.Bool:
                    return bool.Parse(value);
                case SettingType.Xml:
                    return XElement.Parse(value);
                case SettingType.DateRange:
                    using (var reader = new XmlTextReader(new StringReader(value)) { DtdProcessing = DtdProcessing.Prohibit })
                    {
                        return new DataContractJsonSerializer(typeof(DateRange)).ReadObject(reader);
                    }
                default:
                    return value;
            }
        }
    }

    public enum SettingType
    {
        String,
        Int,
        Bool,
        Xml,
        DateRange
    }

    [System.Flags]
    public enum SettingFlags
    {
        /// <summary>
        /// Asked again for every processing run.
        /// </summary>
        AskDuringForeachProcessor = 1,
        Disabled = 2
    }
}
