using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
	/// <summary>
	/// Retrieves file objects that match a certain forensic pattern
	/// </summary>
	internal abstract class ForensicFileGroupMatch : FileGroupMatch
	{
		private string filePattern;
		private string fileExtension;
		private Regex firstFileFilter;

		protected override Regex FirstFileFilter => firstFileFilter;

		public ForensicFileGroupMatch(string partialExtension)
		{
			this.filePattern = string.Format("{{0}}.{0}{{1}}", partialExtension);
			this.fileExtension = string.Format("{0}aa", partialExtension);
			this.firstFileFilter = new Regex(string.Format("^(.*)\\.{0}01$", partialExtension), RegexOptions.IgnoreCase);
		}

		protected override string GetFile(IList<string> values, int rank)
		{
			// Ranks 1 to 98 give numbered extensions 02 to 99; from rank 99 on, the letters are
			// built from the "aa" extension, for example "e" at rank 99 gives "eaa", at rank 100
			// "eab", and "Ex" at rank 99 gives "Exaa".
			if (rank < 99)
			{
				return string.Format(filePattern, values[1], (rank + 1).ToString("D2"));
			}
			string fileExtension = string.Empty;
			int localRank = rank - 99;
			for (int letterIndex = 0; letterIndex < this.fileExtension.Length; letterIndex++)
			{
				int remainder = localRank % 26;
				localRank = (localRank - remainder) / 26;
				fileExtension = ((char)(this.fileExtension[this.fileExtension.Length - 1 - letterIndex] + remainder)).ToString() + fileExtension;
			}
			return string.Format("{0}.{1}", values[1], fileExtension);
		}
	}
}
