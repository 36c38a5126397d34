/*
 * Finds a file's mime type by opening the file for reading and asking the IMimeService resolved
 * from the service locator; returns null when no type is identified.
 */
using log4net;
using CommonServiceLocator;
using System;
using System.IO;
using BelraRia.LargePaths;
using BelraRia.Mime.Interface;

namespace BelraRia.EDiscovery.Collectors.Common
{
    public class MimeTypeController
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MimeTypeController));

      
        public string GetMimeType(string fileName)
        {
            try
            {
                using (FileStream stream = LargePathFile.OpenRead(fileName))
                {
                    // The service is resolved anew on each call, while the stream is open.
                    IMimeService imp = ServiceLocator.Current.GetInstance<IMimeService>();
                    var result = imp.DetermineMimeTypes(stream, fileName);
                    if (!result.Identified)
                    {
                        log.Warn($"False result determining mime type of file {fileName}");
                        return null;
                    }
                    return result.BestResult;
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether opening the file, resolving the service or detecting the
                // type, is logged and rethrown wrapped with the file name. An unidentified type is
                // not treated as a failure.
                log.Error($"Error determining mime type of file {fileName}", ex);
                throw new Exception($"Error determining mime type of file {fileName}", ex);
            }
        }
    }
}
