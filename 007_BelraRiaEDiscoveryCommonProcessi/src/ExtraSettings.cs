/*
 * Converts a dictionary that maps ExtraSettingsEnum keys to index field names into a
 * "Key|Value;Key|Value" string, and parses it back. Stringify(null) gives an empty string, which
 * Parse turns into an empty dictionary.
 */
using System;
using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using System.Linq;
using BelraRia.EDiscovery.Common.Contracts.Processing;

namespace BelraRia.EDiscovery.Common.Processing
{
    public static class ExtraSettings
    {
        public static string Stringify(this Dictionary<ExtraSettingsEnum, string> value)
        {
            if (value == null) return string.Empty;
            return String.Join(";", value.Select(a => (a.Key.ToString() + "|" + a.Value)));
        }


        public static Dictionary<ExtraSettingsEnum, string> Parse(string value)
        {
            // Blank entries are dropped and every part is trimmed. Key names parse
            // case-insensitively, and an unknown name or a repeated key throws. An entry without
            // '|' has no second part to index.
            var result = value
                .Split(';')
                .Select(s => s.Trim())
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .ToList()
                .Select(
                    setting =>
                        setting.Split('|').Select(p => p.Trim()).ToArray())
                .ToDictionary(
                    parts => (ExtraSettingsEnum)Enum.Parse(typeof(ExtraSettingsEnum), parts[0], true),
                    parts => parts[1]);


            // Values are grouped case-insensitively, so "A|Body; B|body" is rejected because both
            // settings name the same field.
            List<string> errors = result.ToLookup(v => v.Value.ToLower())
                .Where(v => v.Count() > 1)
                .Select(p => $"Index field name {p.Key} is mentioned following settings: {p.StringJoin(", ")}").ToList();

            string errMessages = errors.StringJoin(";");
            if (!string.IsNullOrWhiteSpace(errMessages))
            {
                throw new ArgumentException("Please check you MatterExtraSettings configuration. " + errMessages +
                    ". One index field should be used in one setting only");
            }

            return result;
        }
    }
}
