/*
 * Reads resources embedded in an assembly by manifest name, as a stream, as bytes or as text, and
 * finds a full name from its ending.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class ResourceHelper
	{
		public static Stream GetEmbededSettingsStream(this Assembly assembly, string resourceFullPath)
		{
			var stream = assembly.GetManifestResourceStream(resourceFullPath);
			if (stream == null)
			{
				// GetManifestResourceStream returns null for an unknown name, and names are
				// matched case-sensitively.
				throw new System.Exception("Can't find embedded stream " + resourceFullPath + ", maybe a casing problem");
			}
			return stream;
		}

		public static byte[] GetEmbededSettingsBytes(this Assembly assembly, string resourceFullPath)
		{
			using (Stream paramFileStream = GetEmbededSettingsStream(assembly, resourceFullPath))
			{
				byte[] fileContents = new byte[paramFileStream.Length];
				paramFileStream.Read(fileContents, 0, fileContents.Length);
				return fileContents;
			}
		}
		public static string GetEmbededResourceAsString(this Assembly assembly, string resourceFullPath)
		{
			using (Stream paramFileStream = GetEmbededSettingsStream(assembly, resourceFullPath))
			{
				return new StreamReader(paramFileStream).ReadToEnd();
			}
		}

		public static string FindEmbededResource(this Assembly assembly, string resourceName)
		{
			// Single throws when no name, or more than one name, ends with the given text, e.g.
			// settings.json matching both A.settings.json and B.settings.json.
			return assembly.GetManifestResourceNames().Single(r => r.EndsWith(resourceName));
		}
	}
}
