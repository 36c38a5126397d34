/*
 * Reads a belraria XML file into a ZyTiffData holding one TiffFileEntry per object link, with its
 * size and optional timestamp, plus a map of lowercased field ids to values. ParseXml builds it
 * through the private constructor, which rejects an empty link list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BelraRia.EDiscovery.Common.Tools.SydaDor
{
	public class ZyTiffData
	{
		private static Dictionary<string, string> empty = new Dictionary<string, string>();

		public class TiffFileEntry
		{
			public string TiffFileName { get; private set; }

			public long Size { get; private set; }

			public DateTime? Date { get; private set; }

			internal TiffFileEntry(string tiffFileName, long size, DateTime? date)
			{
				TiffFileName = tiffFileName;
				Size = size;
				Date = date;
			}
		}

		public ReadOnlyCollection<TiffFileEntry> TiffFiles { get; private set; }

		/// <summary>
		/// fieldName -> value. fieldNames are lower case.
		/// </summary>
		public Dictionary<string, string> FieldValues { get; set; }

		ZyTiffData(ReadOnlyCollection<TiffFileEntry> tiffFiles, Dictionary<string, string> fieldValues)
		{
			if (tiffFiles.Count == 0)
			{
				throw new ArgumentException("SydaDorTiff should contain at least one tiff image");
			}

			this.TiffFiles = tiffFiles;
			this.FieldValues = fieldValues;
		}

		public static ZyTiffData ParseXml(string file)
		{
			var xml = XDocument.Load(file);

			var fieldValues = new Lazy<Dictionary<string, string>>();

			var tiffEntries = new List<TiffFileEntry>();

			foreach (var e in xml.XPathSelectElements("/belraria/document/objects/object/link"))
			{
				var dateAttr = e.Attribute("date");
				var timeAttr = e.Attribute("time");
				DateTime? time = null;

				if (dateAttr != null && timeAttr != null)
				{
					// Date and time are joined into one string such as "20130620 14:08:49.000";
					// FFF allows zero to three fraction digits, and any mismatch throws
					// FormatException.
					time = DateTime.ParseExact(dateAttr.Value + " " + timeAttr.Value, "yyyyMMdd HH:mm:ss.FFF", new System.Globalization.DateTimeFormatInfo());
				}

				var size = long.Parse(e.GetAttribute("size").Value);

				tiffEntries.Add(new TiffFileEntry(e.Value, size, time));
			}

			foreach (var field in xml.XPathSelectElements("/belraria/document/fields/field"))
			{
				var value = string.Join(Environment.NewLine, field.Elements().Select(e => e.Value));
				// A field with child elements stores their values joined by newlines, otherwise
				// its own text; a later field with the same lowercased id overwrites an earlier
				// one.
				fieldValues.Value[field.GetAttribute("id").Value.ToLowerInvariant()] = string.IsNullOrEmpty(value) ? field.Value : value;
			}

			// The lazy dictionary exists only after a first field, so documents without fields all
			// share the static empty map.
			return new ZyTiffData(tiffEntries.AsReadOnly(), fieldValues.IsValueCreated ? fieldValues.Value : empty);
		}
	}
}
