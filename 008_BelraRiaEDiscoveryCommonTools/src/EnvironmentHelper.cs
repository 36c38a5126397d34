using System.IO;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class EnvironmentHelper
	{
		/// <summary>
		/// Replaces each character the file system does not allow in a file name with '_'.
		/// </summary>
		public static string GetValidFileName(string fileName)
		{
			var invalidChars = Path.GetInvalidFileNameChars();
			return new string(fileName.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
		}
	}
}
