/*
 * Matches archives whose later parts differ only by a counter: the captures of the first-file
 * pattern plus the counter fill filePattern to name each following part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
	/// <summary>
	/// Macht archive objects that have a certain naming convention
	/// </summary>
	internal abstract class CounterFileGroupMatch : FileGroupMatch
	{
		private string filePattern;
		private int start;
		private int width;
		private Regex firstFileFilter;

		protected override Regex FirstFileFilter => firstFileFilter;

		public CounterFileGroupMatch(string firstFilePattern, string filePattern, int start = 0, int width = 0)
		{
			this.filePattern = filePattern;
			this.start = start;
			this.width = width;
			this.firstFileFilter = new Regex(firstFilePattern, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// The counter is start + rank, zero-padded to width digits when width &gt; 0: start 0,
		/// width 2, rank 1 gives "01".
		/// </summary>
		private string GetCount(int rank)
		{
			var count = start + rank;
			return ((width <= 0) ? count.ToString() : count.ToString(string.Format("D{0}", width)));
		}

		protected override string GetFile(IList<string> values, int rank)
		{
			// Captures after group 0 fill {0}, {1}…, and the counter takes the last slot.
			object[] @params = values.Skip(1).Concat(new[] { GetCount(rank) }).ToArray();
			return string.Format(filePattern, @params);
		}
	}
}
