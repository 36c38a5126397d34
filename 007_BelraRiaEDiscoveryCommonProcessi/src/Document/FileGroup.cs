/*
 * Ordered list of file names that belong together, with the name that started the group and the
 * core name its matcher captured; ToString shows only the main file's name.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
	[DebuggerDisplay("FileGroup = {this.ToString()}")]
	public class FileGroup : List<string>
	{
		public string MainFile
		{
			get;
			set;
		}

		public string CoreName
		{
			get;
			set;
		}

		public override string ToString()
		{
			return string.Format("MF: '{0}' Total files: {1} core '{2}'", Path.GetFileName(this.MainFile), Count, CoreName);
		}
	}
}
