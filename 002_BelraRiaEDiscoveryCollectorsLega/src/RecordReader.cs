/*
 * Reads named values from one query result record. Ordinary field names are looked up in a
 * case-insensitive name-to-column map, built once from the response's field list by InitFieldsMap
 * and shared across readers. They are then read from the record by column index. Names starting
 * with "{" are internal names, answered from the CollectionContext or from the record's match
 * flag. The typed getters convert whatever the object lookup returns.
 */
using System;
using System.Collections.Generic;
using BelraRia.EDiscovery.Review.API.ClientLibrary;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
	internal class RecordReader
	{
		private readonly Dictionary<string, int> fieldsMap;

		public Record Record { get; private set; }

		public CollectionContext Context { get; private set; }

		public RecordReader(Record record, Dictionary<string, int> fieldsMap, CollectionContext context)
		{
			this.Record = record;
			this.Context = context;
			this.fieldsMap = fieldsMap;
		}

		private int GetIndexOfField(string fieldName)
		{
			int i = 0;

			if (this.fieldsMap.TryGetValue(fieldName, out i)) 
			{
				return i;
			}

			// An unknown field name throws rather than returning null, so a misspelled field stops
			// the read instead of yielding an empty value.
			throw new ArgumentException("fieldName: " + fieldName + " is invalid");
		}

		public object GetObjectValue(string fieldName)
		{
			if (!RecordReader.IsInternalPropName(fieldName))
			{
				return this.Record.GetRawValue(GetIndexOfField(fieldName));
			}

			return this.GetInternalPropValue(fieldName);
		}

		public long GetInt64Value(string fieldName)
		{
			return Convert.ToInt64(GetObjectValue(fieldName));
		}

		public string GetStringValue(string fieldName)
		{
			return Convert.ToString(GetObjectValue(fieldName));
		}

		private object GetInternalPropValue(string key)
		{
			switch (key)
			{
				case "{lr_uri}":
					return this.Context.ReviewServiceUrl;
				case "{matter_id}":
					return this.Context.MatterId;
				case "{matter_name}":
					return this.Context.MatterName;
				case "{query}":
					return this.Context.Query;
				case "{is_matched}":
					return this.Record.IsMatched;
				default:
					// An unrecognized brace name is returned as is, so "{other}" reads as the
					// literal string "{other}".
					return key;
			}
		}

		/// <summary>
		/// Only the first character is checked, so "{x" counts as internal even without a closing
		/// brace. A null key throws here.
		/// </summary>
		public static bool IsInternalPropName(string key)
		{
			return key.StartsWith("{");
		}

		public static Dictionary<string, int> InitFieldsMap(string[] responseFields)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

			for(int i = 0; i < responseFields.Length; ++i) 
			{
				// Names are matched without regard to case, as the request is lower-cased. Add throws
				// on a duplicate field name, so the response field list must hold unique names.
				map.Add(responseFields[i], i);
			}

			return map;
		}
	}
}
