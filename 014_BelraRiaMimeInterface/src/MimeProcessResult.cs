/*
 * Outcome of a MIME identification: a flag plus ordered candidate results, with the first one
 * exposed as the best match.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.Mime.Interface
{
    public class MimeProcessResult
    {
        public bool Identified { get; set; }
        public IEnumerable<MimeResult> Results { get; set; }

        public string BestResult
        {
            get
            {
                // Null when not identified or when Results is null or empty; otherwise the first
                // element's MimeType, whatever its Quality.
                if (Identified && Results != null && Results.Any())
                    return Results.ElementAt(0).MimeType;
                return null;
            }
        }
    }


    public class MimeResult
    {
        public string MimeType { get; set; }
        public MimeRecognitionQuality Quality { get; set; }

        public enum MimeRecognitionQuality
        {
            Positive,
            PositiveExtension,
            Alternative,
            Parent,
            ExtensionOnly
        }
    }
}
