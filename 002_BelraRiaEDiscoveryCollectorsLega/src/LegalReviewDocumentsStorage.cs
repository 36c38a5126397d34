/*
 * Copies a document's files into a local working folder, either from a file-share path or by HTTP
 * download from the review service. Both entry points return the main file's local path first,
 * followed by the images it references when the mime type marks it as the data XML format. The XML
 * is read from the local copy to learn the image names, so the main file must be stored before any
 * image is fetched. Download uses the stored credentials and takes each file name from the
 * response's content-disposition header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Web;
using log4net;
using BelraRia.EDiscovery.Collectors.Common.LoadFiles;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Tools.SydaDor;
using BelraRia.LargePaths;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class LegalReviewDocumentsStorage : ILegalReviewDocumentsStorage
    {
        static readonly ILog Logger = LogManager.GetLogger(typeof(LegalReviewDocumentsStorage));

        private readonly string reviewServiceUrl;
        private readonly NetworkCredential credentials;
        private FileHelper tempFileHelper;

        #region Constructors
        public LegalReviewDocumentsStorage(string destinationDirectory, string reviewServiceUrl, NetworkCredential credentials)
        {
            this.reviewServiceUrl = reviewServiceUrl;
            this.credentials = credentials;

            tempFileHelper = new FileHelper(destinationDirectory, 400);
        }
        #endregion

        #region Helpers
        public string[] CreateCopyFromUncLocation(string sourceDocPath, string mimeType)
        {
            LargePathFileInfo sourceDocFileInfo = new LargePathFileInfo(sourceDocPath);

            // Only the file name of the source is kept; the folder part comes from the helper.
            string storedPath = tempFileHelper.GetUniqueFilePath(sourceDocFileInfo.Name);

            Logger.DebugFormat("Copy file, sourceDocPath='{0}', storedPath='{1}'", sourceDocPath, storedPath);
            LargePathFile.Copy(sourceDocPath, storedPath);

            //if document type sydador needs to retrieve all referenced images
            List<string> filesFromSource = new List<string> { storedPath };
            // Only the data XML format lists further files; any other mime type returns just the
            // one copied path.
            if (mimeType == MimeTypeDescriptor.BelraRiaDataXml)
            {
                // Image names in the XML are relative to the source document's folder, so images
                // are read from beside the source and written beside the stored copy.
                LargePathDirectoryInfo sourceDir = new LargePathFileInfo(sourceDocPath).Directory;

                var images = SydaDorHelper.GetImageFileNamesFromBelraRiaDataXml( () => LargePathFile.OpenRead(storedPath));
                LargePathDirectoryInfo destDir = new LargePathFileInfo(storedPath).Directory;

                foreach (string imageInfo in images)
                {
                    string destFilePath = CombineInsideFolder(destDir.FullName, imageInfo);
                    string sourceFilePath = CombineInsideFolder(sourceDir.FullName, imageInfo);

                    Logger.DebugFormat("Copy image file, sourceImagePath='{0}', storedImagePath='{1}'", sourceFilePath, destFilePath);
                    LargePathFile.Copy(sourceFilePath, destFilePath);
                    filesFromSource.Add(destFilePath);
                }
            }

            return filesFromSource.ToArray();
        }

        public string[] CreateCopyFromLegalReviewWebDownload(string relativeurl, string mimeType)
        {
            Uri serverUri = new Uri(reviewServiceUrl);
            // The empty imageName parameter is appended so each image URL is the document URL plus
            // the encoded image name; e.g. "doc?id=5" gives "doc?id=5&imageName=", and image "p
            // 1.tif" then gives "...&imageName=p+1.tif".
            Uri documentUri = new Uri(serverUri, relativeurl + "&imageName=");

            // One fresh directory per document holds the main file and all its images, since their
            // names come from the server.
            string exportTempDir = tempFileHelper.GetUniqueDirectory();

            Logger.DebugFormat("Downloading file from '{0}'", documentUri.AbsoluteUri);

            string storedPath = DownloadFile(documentUri.AbsoluteUri, exportTempDir);

            Logger.DebugFormat("File was saved to '{0}'", storedPath);

            List<string> filesFromSource = new List<string> { storedPath };

            if (mimeType == MimeTypeDescriptor.BelraRiaDataXml)//.zyxmltiff
            {
                string[] itemImageNames = SydaDorHelper.GetImageFileNamesFromBelraRiaDataXml(()=> LargePathFile.OpenRead(storedPath));

                foreach (string itemImageName in itemImageNames)
                {
                    string imageUrl = documentUri.AbsoluteUri + HttpUtility.UrlEncode(itemImageName);

                    Logger.DebugFormat("Downloading image file from '{0}'", imageUrl);
                    string downloadedFileName = DownloadFile(imageUrl, exportTempDir);
                    Logger.DebugFormat("Image file was saved to '{0}'", downloadedFileName);

                    filesFromSource.Add(downloadedFileName);
                }
            }

            return filesFromSource.ToArray();
        }

        /// <summary>
        /// Returns the full local path written, which callers add to the list they return.
        /// </summary>
        private string DownloadFile(string fileUrl, string destinationDirectory)
        {
            using (var webClient = new WebClient())
            {
                webClient.UseDefaultCredentials = true;
                webClient.Credentials = credentials;

                using (Stream s = webClient.OpenRead(fileUrl))
                {
                    if (s == null)
                        throw new Exception("Can't open read stream for url " + fileUrl);

                    //use content disposition to retrieve filename
                    var cd = ContentDispositionHeaderValue.Parse(
                        webClient.ResponseHeaders["content-disposition"]);

                    // use cd.FileNameStar if cd.FileName is null; FileName keeps the quotes of a
                    // quoted name, so they are trimmed
                    var fileName = Path.GetFileName((cd.FileName ?? cd.FileNameStar)?.Trim('"'));
                    // Path.GetFileName strips any folder part of the header's name, and an empty
                    // result stops the download before anything is written.
                    if (string.IsNullOrEmpty(fileName))
                        throw new InvalidDataException("Can't get a file name for url " + fileUrl);
                    var path = Path.Combine(destinationDirectory, fileName);

                    using (var destStr = LargePathFile.OpenWrite(path))
                    {
                        s.CopyTo(destStr);
                        destStr.Flush();
                        destStr.Close();
                    }
                    s.Close();
                    return path;
                }
            }
        }

        /// <summary>
        /// Rejects an empty name, a rooted path, or one with a ".." segment split on either slash,
        /// so "img/p1.tif" is combined but "img/../p1.tif" and "C:\p1.tif" throw
        /// InvalidDataException.
        /// </summary>
        private static string CombineInsideFolder(string folder, string relativeName)
        {
            if (string.IsNullOrEmpty(relativeName)
                || Path.IsPathRooted(relativeName)
                || Array.IndexOf(relativeName.Split('\\', '/'), "..") >= 0)
            {
                throw new InvalidDataException("Image name '" + relativeName + "' is not a relative name inside the document folder");
            }

            return Path.Combine(folder, relativeName);
        }
        #endregion
    }
}
