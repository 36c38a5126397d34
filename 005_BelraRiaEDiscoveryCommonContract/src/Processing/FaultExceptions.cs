namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Location provider kind.
    /// </summary>
    public enum LocationProviderKind : short
    {
        /// <summary>
        /// Regular processing.
        /// </summary>
        RegularProcessing = 0,

        /// <summary>
        /// Upload via file system.
        /// </summary>
        FileUpload = 1,

        /// <summary>
        /// Upload via cloud.
        /// </summary>
        CloudUpload = 2,
    }

    /// <summary>
    /// Real time processing error.
    /// </summary>
    public enum RealTimeProcessingError
    {
        /// <summary>
        /// Unknown error when uploading real-time data.
        /// </summary>
        Unknown,

        /// <summary>
        /// Missing administrator role for uploading real-time data.
        /// </summary>
        RequiresAdministrator,

        /// <summary>
        /// Could not find a source or a custodian for uploading real-time data.
        /// </summary>
        SourceOrCustodianNotFound,

        /// <summary>
        /// Unable to find a requested job.
        /// </summary>
        JobIsNotFound,

        /// <summary>
        /// This matter was not checked in.
        /// </summary>
        MatterIsNotCheckedIn,

        /// <summary>
        /// Can not use this matter.
        /// </summary>
        MatterCanNotBeUsed,

        /// <summary>
        /// The matter does not exist.
        /// </summary>
        MatterDoesNotExist,

        /// <summary>
        /// File System performer not found.
        /// </summary>
        FileSystemPerformerNotFound,

        /// <summary>
        /// Location was already created.
        /// </summary>
        LocationWasAlreadyCreated
    }

    /// <summary>
    /// Skipped reason.
    /// </summary>
    public enum SkippedReason
    {
        /// <summary>
        /// No processing rules.
        /// </summary>
        NoProcessingRules,

        /// <summary>
        /// NSRL.
        /// </summary>
        Nsrl,

        /// <summary>
        /// Deduplication.
        /// </summary>
        Deduplication
    }
}
