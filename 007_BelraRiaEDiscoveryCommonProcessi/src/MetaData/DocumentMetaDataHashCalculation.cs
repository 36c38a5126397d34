/*
 * Computes a SHA-512 hash over all section properties plus the common set, optionally limited to
 * listed names and minus excluded ones. Sorting by name and then value makes the hash independent
 * of stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public static class DocumentMetaDataHashCalculation
	{


		/// <summary>
		/// Calculate metadata hash
		/// </summary>
		/// <param name="meta">Metadata object for document</param>
		/// <param name="overrideCalculationFields">If nor null use only this fields to calculate hash</param>
		public static byte[] GetMetaDataHash(this DocumentMetaData meta, ICollection<string> overrideCalculationFields = null, ICollection<string> excludeProperties = null)
		{
			var allProps = meta.SectionList.SelectMany(s => s.PropertyList).Concat(meta.Common.Properties)
				.Where(p => !overrideCalculationFields.IsNotNullOrEmpty() || overrideCalculationFields.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
				.Where(p => excludeProperties == null || !excludeProperties.Contains(p.Name))
				.OrderBy(p => p.Name, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.InvariantCulture);

			if (overrideCalculationFields.IsNotNullOrEmpty())
			{
				var usedFields = allProps.Select(p => p.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
				// Names are counted distinct ignoring case, so a required field missing from the
				// metadata, or one listed in two casings, makes the counts differ and throws.
				if (usedFields.Count != overrideCalculationFields.Count)
				{
					throw new Exception("Not all required fields were used to calculate metadata hash. Required:"
						+ overrideCalculationFields.StringJoin(", ")
						+ ". Used:"
						+ usedFields.StringJoin(", "));
				}
			}

			// Each property becomes "name,value", joined by "|"; for example, A=1 and B=2 give
			// "A,1|B,2".
			var metadata = String.Join("|", allProps.Select(p => p.Name + "," + (p.Value)));
			return HashMetaData(metadata);
		}


		private static byte[] HashMetaData(string metaDataString)
		{
			using (var hashProvider = new System.Security.Cryptography.SHA512CryptoServiceProvider())
			{
				// Encoding.Unicode is UTF-16 little-endian, so the hash differs from one over
				// UTF-8 bytes.
				return hashProvider.ComputeHash(System.Text.Encoding.Unicode.GetBytes(metaDataString));
			}
		}
	}
}
