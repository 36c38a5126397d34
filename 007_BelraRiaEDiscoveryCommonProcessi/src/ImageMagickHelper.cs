using System;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using log4net;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Provides a folder in a folder in the filesystem where magick .net can read and write to
    /// When the parent process exits, the directory will get renamed and be deleted when a later process exits
    /// Make magick .net use this as its base temp and cache directory
    /// </summary>
    public static class ImageMagickHelper
    {
        /// <summary>
        /// Both folders are created lazily on first access and cached for the life of the process,
        /// without locking.
        /// </summary>
        private static string cacheDirectory;
        private static string tempDirectory;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ImageMagickHelper));

        public static string CacheDirectory
        {
            get
            {
                if (cacheDirectory == null)
                {
                    // One folder per process id under the configured temp folder or the system
                    // temp path, so concurrent processes do not share Magick.NET files.
                    cacheDirectory = Path.Combine(
                        ConfigurationManager.AppSettings["ProcessingTempDirectory"] ?? Path.GetTempPath(),
                        "Magick.NET", Process.GetCurrentProcess().Id.ToString());

                    CreateDirectoryIfNotExist(cacheDirectory);

                    // Registered only once, because this runs only while cacheDirectory is still
                    // null.
                    AppDomain.CurrentDomain.ProcessExit += ProcessExitHandler;
                }

                return cacheDirectory;
            }
        }

        public static string TempDirectory
        {
            get
            {
                if (tempDirectory == null)
                {
                    tempDirectory = Path.Combine(CacheDirectory, "Temp");

                    CreateDirectoryIfNotExist(tempDirectory);
                }

                return tempDirectory;
            }
        }

        private static void CreateDirectoryIfNotExist(string dir)
        {
            Logger.Debug("Creating directory " + dir);
            if (Directory.Exists(dir))
            {
                Logger.Debug(dir + " already exists");
                return;
            }

            Directory.CreateDirectory(dir);
            Logger.Debug(dir + " created");
        }

        private static void ProcessExitHandler(object sender, EventArgs e)
        {
            Logger.Debug(string.Format("Executing process exit handler for pid {0}",
                Process.GetCurrentProcess().Id));
            DeleteCacheFolder();
        }

        /// <summary>
        /// On exit the folder is renamed with a trailing underscore and not deleted; a later
        /// process exiting deletes all such renamed folders first. A renamed folder that can't be
        /// deleted is logged and skipped; any other failure is logged and then swallowed by the
        /// outer catch.
        /// </summary>
        private static void DeleteCacheFolder()
        {
            if (cacheDirectory != null && Directory.Exists(cacheDirectory))
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(cacheDirectory);
                    if (directoryInfo.Parent != null)
                    {
                        Logger.Debug("Deleting old cache directories");
                        // Matches only names ending in an underscore, so the live folders of
                        // running processes are left alone.
                        foreach (var dir in Directory.EnumerateDirectories(directoryInfo.Parent.FullName, "*_"))
                        {
                            Logger.Debug("Deleting " + dir);
                            try
                            {
                                Directory.Delete(dir, true);
                            }
                            catch (Exception ex)
                            {
                                Logger.Warn("Failed to delete " + dir, ex);
                            }
                        }
                    }

                    try
                    {
                        Logger.Debug("Renaming " + cacheDirectory);
                        directoryInfo.MoveTo(cacheDirectory + "_");
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Failed to rename " + cacheDirectory, ex);
                        throw;
                    }
                }
                catch
                {
                }
        }
    }
}
