/*
 * Names the RabbitMQ queues as static read-only properties, and each expression-bodied getter
 * returns the same literal on every access.
 */
namespace BelraRia.EDiscovery.Common.Constants
{
    /// <summary>
    /// Queue names for RabbitMQ
    /// </summary>
    public static class RabbitMqConstants
    {
        /// <summary>
        /// Casing differs between these first two names (EDiscovery versus eDiscovery). RabbitMQ
        /// queue names are case-sensitive, so each must be copied exactly.
        /// </summary>
        public static string AuditQueueName => "EDiscovery_Audit";
        public static string EDiscoveryProcessingQueueName => "eDiscovery_Processing";
        public static string RealTimeProcessingQueueName => "RealTimeProcessing";
        public static string RealTimeProcessingErrorsQueueName => "RealTimeProcessingErrors";
        public static string RealTimeProcessingReportingQueueName => "RealTimeProcessingReporting";
        public static string DocumentDeletionResultQueueName => "DocumentDeletionResultMessageQueue";
        public static string DocumentDeletionLegalProcessingQueueName => "DocumentDeletionLegalProcessingMessageQueue";
        public static string DocumentDeletionIndexQueueName => "DocumentDeletionIndexMessageQueue";
        public static string DocumentRegenerationQueueName => "Review_DocumentRegeneration";
    }
}
