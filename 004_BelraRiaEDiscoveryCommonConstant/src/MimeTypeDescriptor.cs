/*
 * Collects MIME type strings as compile-time constants and pairs the two BelraRia transcribed
 * media types with display names. SupportedCompoundFileMimetypes is an array created once at type
 * initialization and exposed as IEnumerable, so a membership test with Enumerable.Contains
 * compares strings exactly and case-sensitively. Because these members are const, their values are
 * copied into every assembly that uses them, and changing one requires rebuilding those
 * assemblies.
 */
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Constants
{
    /// <summary>
    /// MIME Types
    /// </summary>
    public static class MimeTypeDescriptor
    {
        /// <summary>
        /// The belraria transcribed audio
        /// </summary>
        public const string BelrariaTranscribedAudioName = "BelraRia transcribed audio format";

        /// <summary>
        /// This is a vendor-tree type with a +mp3 suffix, and the video type below follows the same
        /// pattern with +mp4.
        /// </summary>
        public const string BelrariaTranscribedAudioMimetype = "audio/vnd.belraria.transcribed-audio+mp3";

        /// <summary>
        /// The belraria transcribed video
        /// </summary>
        public const string BelrariaTranscribedVideoName = "BelraRia transcribed video format";

        public const string BelrariaTranscribedVideoMimetype = "video/vnd.belraria.transcribed-video+mp4";

        /// <summary>
        /// The belraria data text
        /// </summary>
        public const string BelraRiaDataTxt = "application/zytxttiff";

        /// <summary>
        /// The belraria data xml
        /// </summary>
        public const string BelraRiaDataXml = "application/zyxmltiff";

        /// <summary>
        /// MsgMimetype and MsOutlook are two different strings, so a check against one does not
        /// match the other.
        /// </summary>
        public const string MsgMimetype = "application/x-msg";

        /// <summary>
        /// This is the standard RFC 822 message type, distinct from both Outlook strings around it.
        /// </summary>
        public const string EmlMimetype = "message/rfc822";

        public const string MsOutlook = "application/vnd.ms-outlook";

        public const string Jpeg = "image/jpeg";
        public const string Png = "image/png";
        public const string Tiff = "image/tiff";
        public const string TextPlain = "text/plain";
        public const string Pdf = "application/pdf";
        /// <summary>
        /// The pdf+ variants are separate strings, not parameters of Pdf, so an equality check
        /// against Pdf does not match them.
        /// </summary>
        public const string PdfImage = "application/pdf+image";
        public const string PdfText = "application/pdf+text";
        public const string PdfImageAndText = "application/pdf+image+text";

        /// <summary>
        /// The supported compound file mimetypes
        /// </summary>
        public static IEnumerable<string> SupportedCompoundFileMimetypes { get; } = new[]
        {
            BelraRiaDataTxt,
            BelraRiaDataXml,
            BelrariaTranscribedAudioMimetype,
            BelrariaTranscribedVideoMimetype
        };

    }
}
