/*
 * Integer codes for job modes; only 0 and 2 are defined here.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
    public static class JobMode
    {
        public const int OnlyNewDocuments = 0;
        public const int AllDocuments = 2;
    }
}
