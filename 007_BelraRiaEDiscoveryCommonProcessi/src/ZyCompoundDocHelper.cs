using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;

namespace BelraRia.EDiscovery.Common.Processing
{
  /// <summary>Helper class for ZyCompoundDocument's.</summary>
  public static class ZyCompoundDocHelper
  {
    /// <summary>Logger.</summary>
    private static readonly ILog log = LogManager.GetLogger(typeof(ZyCompoundDocHelper));

    /// <summary>Determines whether the specified extension is Tiff file extension.</summary>
    /// <param name="ext">The extension.</param>
    /// <returns><c>true</c> if the extension is a Tiff file extension; otherwise, <c>false</c>.</returns>
    private static bool IsTiffExtension(string ext)
    {
      return string.Equals(ext, ".tif", StringComparison.InvariantCultureIgnoreCase)
             || string.Equals(ext, ".tiff", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Gets the main XML file from a ZyCompoundDoc <paramref name="paths"/> collection or throws an exception.
    /// </summary>
    /// <param name="paths">The paths to a file candidates - at least one file should be present.</param>
    /// <returns>The main ZyCompoundDoc file.</returns>
    /// <exception cref="ApplicationException">Collection contains no files.</exception>
    /// <exception cref="ApplicationException">Collection contains multiple possible zip files.</exception>
    /// <exception cref="ApplicationException">Collection contains multiple possible SydaDorTiff main document files.</exception>
    /// <exception cref="ApplicationException">Collection contains no main SydaDorTiff document file.</exception>
    public static string GetMainXmlFile(IEnumerable<string> paths)
    {
      // Paths may be enumerated several times, so callers should pass a materialized collection.
      if (!paths.Any())
      {
        log.ErrorFormat("Collection contains zero files");
        throw new ApplicationException("Collection contains zero files.");
      }

      // A single file is returned whatever its extension, even a TIFF.
      if (!paths.Skip(1).Any())
      {
        return paths.Single();
      }

      // With several files the TIFFs are treated as page images and exactly one non-TIFF file must
      // remain as the main document.
      var nonTiffPaths = paths.Where(path => !IsTiffExtension(Path.GetExtension(path)));
      // Checked before the empty case so that ambiguity is reported with the list of candidates.
      if (nonTiffPaths.Skip(1).Any())
      {
        log.ErrorFormat("Collection contains multiple possible main SydaDorTiff document files, files: {0}", string.Join(",", nonTiffPaths));
        throw new ApplicationException("Collection contains multiple possible SydaDorTiff main document files.");
      }

      if (!nonTiffPaths.Any())
      {
        log.ErrorFormat("Collection contains no main SydaDorTiff document file, files: {0} ", string.Join(",", paths));
        throw new ApplicationException("Collection contains no main SydaDorTiff document file.");
      }

      return nonTiffPaths.Single();
    }

  }
}
