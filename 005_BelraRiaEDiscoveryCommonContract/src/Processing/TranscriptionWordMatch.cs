/*
 * One entry in TranscriptionWord.Matches, holding a word string with a float score.
 */
namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [T4TS.TypeScriptInterface]
    public class TranscriptionWordMatch
    {
        public string Word { get; set; }

        public float Score { get; set; }
    }
}
