/*
 * Returns the system version string, computed once per process by a lazy value that lets only one
 * thread run ReadVersion. It first loads the version assembly by name and takes the first
 * informational version attribute; if that throws, it logs a warning and falls back to this
 * assembly's four-part version read from its full name.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

using log4net;

namespace BelraRia.EDiscovery.Common.Tools
{
    /// <summary>
    /// Reads version of the system from BelraRia.EDiscovery.Version.dll file.
    /// </summary>
    public sealed class VersionReader : IVersionReader
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VersionReader));
        private static readonly Lazy<string> Version = new Lazy<string>(ReadVersion, LazyThreadSafetyMode.ExecutionAndPublication);

        public string GetVersion()
        {
            return Version.Value;
        }

        private static string ReadVersion()
        {
            string versionAssemblyName = "BelraRia.EDiscovery.Version";
            try
            {
                return Assembly.Load(versionAssemblyName).GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false).Cast<AssemblyInformationalVersionAttribute>().First().InformationalVersion;
            }
            catch (Exception e)
            {
                Logger.Warn("Could not get version from " + versionAssemblyName, e);
            }

            return GetVersionFromAssembly(Assembly.GetExecutingAssembly()).ToString();
        }

        private static Version GetVersionFromAssembly(Assembly assembly)
        {
            var versionParts = assembly.FullName.Split(',')[1].Split('=')[1].Split('.');

            Guard.Assert(versionParts.Length == 4, "versionParts.Length == 4");

            return new Version(int.Parse(versionParts[0]), int.Parse(versionParts[1]), int.Parse(versionParts[2]), int.Parse(versionParts[3]));
        }
    }
}
