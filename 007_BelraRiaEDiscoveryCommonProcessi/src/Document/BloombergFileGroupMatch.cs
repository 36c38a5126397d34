/*
 * Groups .xml and .tar.gz files that share the first file's leading name and six-digit field with
 * it, instead of following a counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
	/// <summary>
	/// Extracts archive objects from bloomberg
	/// </summary>
	internal class BloombergFileGroupMatch : FileGroupMatch
	{
		protected override Regex FirstFileFilter { get; } = new Regex(@"([^.]+)\.[^.]+\.([0-9]{6})\.(xml|tar\.gz)",
			RegexOptions.IgnoreCase);

		protected override string GetFile(IList<string> values, int rank)
		{
			// Never reached, because AddFiles is overridden here and does not call it.
			throw new NotSupportedException();
		}

		protected override void AddFiles(FileGroup fileGroup, IList<string> values,
			IDictionary<string, string> availableFiles)
		{
			string prefix = values[1];
			string dateSuffix = values[2];

			// For main file "abc.x.123456.xml", the prefix is "abc" and the suffix "123456", so
			// "abc.y.123456.tar.gz" joins; a name must pass both the quick filter below and this
			// regex.
			var regexFiles = new Regex(Regex.Escape(prefix) + @"\.[^.]+\." + dateSuffix + @"\.(tar\.gz|xml)",
				RegexOptions.IgnoreCase);
			var filteredFileList = availableFiles.Keys.ExceptOne(fileGroup.MainFile).
				Where(fn => fn.StartsWith(prefix) && (fn.EndsWith(".tar.gz", StringComparison.CurrentCultureIgnoreCase) || fn.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase)) && fn.Contains(dateSuffix));

			foreach (string fileToAdd in filteredFileList)
			{
				if (regexFiles.IsMatch(fileToAdd))
				{
					fileGroup.Add(fileToAdd);
				}
			}
		}
	}
}
