/*
 * Media file transcription holding its duration in whole seconds, an integer waveform and its
 * words, marked for TypeScript interface generation.
 */
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [T4TS.TypeScriptInterface]
    public class MediaFileTranscription
    {
        public long DurationSeconds { get; set; }

        public int[] Waveform { get; set; }

        public ICollection<TranscriptionWord> Words { get; set; }
    }
}
