/*
 * Base for matchers: GetFileGroup tests a name against FirstFileFilter, starts a group with it,
 * lets AddFiles collect following parts, and returns the group if ValidateFileGroup agrees, else
 * null. Subclasses supply the filter and GetFile, which names the part at a given rank.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
	internal abstract class FileGroupMatch : IFileGroupMatch
	{
		protected abstract Regex FirstFileFilter { get; }

		protected abstract string GetFile(IList<string> values, int rank);

		protected virtual bool ValidateFileGroup(FileGroup fileGroup)
		{
			return true;
		}

		protected virtual void AddFiles(FileGroup fileGroup, IList<string> values, IDictionary<string, string> availableFiles)
		{
			int rank = 0;
			// Ranks start at 1 and stop at the first missing name, so a gap ends the group.
			while (availableFiles.TryGetValue(GetFile(values, ++rank), out string file))
			{
				fileGroup.Add(file);
			}
		}

		public FileGroup GetFileGroup(string file, IDictionary<string, string> availableFiles)
		{
			var match = FirstFileFilter.Match(file);
			if (match.Success)
			{
				var values = new List<string>();
				// Group 0 is the whole match and group 1 becomes CoreName, so each filter needs at
				// least one capture.
				foreach (Group group in match.Groups)
				{
					values.Add(@group.Value);
				}
				var fileGroup = new FileGroup
				{
					MainFile = file,
					CoreName = values[1]
				};
				fileGroup.Add(file);
				AddFiles(fileGroup, values, availableFiles);
				if (ValidateFileGroup(fileGroup))
				{
					return fileGroup;
				}
			}
			return null;
		}
	}
}
