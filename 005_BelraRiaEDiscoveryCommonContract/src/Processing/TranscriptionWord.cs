/*
 * One transcription word with its list of matches, its float start and end times in seconds and a
 * speaker id.
 */
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [T4TS.TypeScriptInterface]
    public class TranscriptionWord
    {
        public List<TranscriptionWordMatch> Matches { get; set; }

        public float StartTimeSeconds { get; set; }

        public float EndTimeSeconds { get; set; }

        public int SpeakerId { get; set; }
    }
}
