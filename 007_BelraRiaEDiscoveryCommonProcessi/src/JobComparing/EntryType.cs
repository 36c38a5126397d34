/*
 * Four kinds of entry a job comparison can report: unexpected, missing, different status or
 * metadata.
 */
namespace BelraRia.EDiscovery.Common.Processing.JobComparing
{
    public enum EntryType
    {
        UnexpectedResultInCurrentJob,
        MissingInCurrentJob,
        DifferentStatus,
        DifferentMetadata
    }
}
