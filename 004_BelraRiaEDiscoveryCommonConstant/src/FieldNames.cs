/*
 * Gives each document field key a readable member name, so code refers to a field through one
 * shared name instead of repeating the raw key. The keys follow several patterns: zz_ and zcx
 * prefixes, emx for email fields, gmail_ for labels, and plain lower-case words. A few keys, such
 * as FileName, DirectoryName and DedupSHA5BinHash, are mixed case and spelled the same as their
 * member names. ManyToManySystemFields gathers five of these keys into one array that is built
 * from the fields declared above it.
 */
namespace BelraRia.EDiscovery.Common.Constants
{
    /// <summary>
    /// Field names.
    /// </summary>
    public static class FieldNames
    {
        public static readonly string SourcePath = "zz_sp";
        public static readonly string OriginalFolder = "zz_ol";
        public static readonly string OriginalFileName = "zz_on";
        public static readonly string MissingFileNames = "zz_missingfiles";
        public static readonly string CreationTimestamp = "zcxcd";
        public static readonly string ModifiedTimestamp = "zcxmod";
        public static readonly string AccessedTimestamp = "zcxad";
        public static readonly string Size = "zz_fs";
        public static readonly string Attributes = "zz_fa";
        public static readonly string ProcessingAttempt = "zz_attempt";
        public static readonly string CustodianName = "zcxcst";
        public static readonly string MatterName = "zcxmnm";
        public static readonly string MimeType = "zz_mime";
        public static readonly string Source = "zcxsrc";
        public static readonly string ParentId = "zz_pid";
        public static readonly string DocId = "zcxid";
        public static readonly string DocumentNumberId = "zz_docnum";
        public static readonly string NewFolder = "zcxpn";
        public static readonly string NewFileName = "zcxnn";
        /// <summary>
        /// This hash key and DedupSHA5BinHash below are separate fields, and neither one refers to
        /// the other.
        /// </summary>
        public static readonly string HashValueDocument = "zcxsh";
        public static readonly string EmailInternetMessageId = "emximi";
        public static readonly string EmailFrom = "emxsnd";
        public static readonly string EmailSubject = "emxsub";
        public static readonly string EmailTopic = "emxcnv";
        public static readonly string UploadName = "zz_uploadname";
        /// <summary>
        /// IsAttachment, IsInlineAttachment and HasAttachment are three independent keys, and none
        /// is derived from another by a suffix.
        /// </summary>
        public static readonly string IsAttachment = "zz_isattment";
        public static readonly string IsInlineAttachment = "zz_isinlineattment";
        public static readonly string HasAttachment = "zz_hsattment";
        public static readonly string DatabaseId = "zz_dbid";
        public static readonly string PerformerOutputPinName = "zz_outputpin";
        public static readonly string PerformerName = "zz_performername";
        public static readonly string ExtractionPath = "zz_ep";
        public static readonly string ExtractionPathMimeTypes = "zz_epmt";
        public static readonly string Extension = "zz_ext";
        /// <summary>
        /// These two keys are mixed case and equal their member names, unlike most keys around
        /// them. Where key matching is case-sensitive, the casing must stay as written.
        /// </summary>
        public static readonly string FileName = "FileName";
        public static readonly string DirectoryName = "DirectoryName";
        public static readonly string OriginalDocumentId = "oridocid";
        public static readonly string OriginalFamily = "orifamily";
        public static readonly string Batesnumbers = "batesnumbers";
        public static readonly string DocumentNumber = "documentnumber";
        public static readonly string RedactionsBinary = "redactionsbinary";
        public static readonly string ContainsRedaction = "containsredaction";

        public static readonly string IndexingErrorCode = "indexing_error_code";
        public static readonly string IndexingErrorMessage = "indexing_error_message";
        public static readonly string ThreadId = "threadid";
        public static readonly string RootMessageId = "rootmessageid";
        public static readonly string ProductionsOverview = "zz_productionsoverview";
        /// <summary>
        /// All, user and system Gmail labels are kept under three separate keys that share the
        /// gmail_ prefix.
        /// </summary>
        public static readonly string GmailAllLabels = "gmail_all_labels";
        public static readonly string GmailUserLabels = "gmail_user_labels";
        public static readonly string GmailSystemLabels = "gmail_system_labels";
        public static readonly string HiddenContentStatus = "zz_hiddencontentstatus";
        public static readonly string HiddenContentTypes = "zz_hiddencontenttypes";
        public static readonly string ArchiveProperties = "archiveproperties";
        public static readonly string TenantId = "zz_tenant_id";
        public static readonly string MediaFileProperties = "mediafileproperties";
        public static readonly string MediaFileDuration = "zz_mfd";
        public static readonly string MediaFileDurationIv = "zz_mfd_iv";
        /// <summary>
        /// This key is also mixed case and equals its member name, so it must not be lower-cased to
        /// match its neighbours.
        /// </summary>
        public static readonly string DedupSHA5BinHash = "DedupSHA5BinHash";
        public static readonly string PageCount = "zz_pc";
        public static readonly string DocumentImportedTime = "documentimportedtime";
        public static readonly string DuplicateTypeByDocuments = "duplicatetypebydocuments";
        public static readonly string DuplicateTypeByFamilies = "duplicatetypebyfamilies";
        /// <summary>
        /// The five keys from DuplicateTypeByDocuments through DuplicatesCount are exactly the
        /// entries of ManyToManySystemFields. A new key declared here is not added to that array
        /// unless it is listed there too.
        /// </summary>
        public static readonly string AllCustodians = "allcustodians";
        public static readonly string AllSources = "allsources";
        public static readonly string DuplicatesCount = "duplicatescount";
        /// <summary>
        /// This is the only key in the class that begins with system_.
        /// </summary>
        public static readonly string IndexId = "system_index_id";

        /// <summary>
        /// The array is filled during static initialization from fields declared earlier in the
        /// class. C# runs static field initializers in textual order, so moving this above those
        /// fields would leave null entries. Readonly fixes only the array reference, not its
        /// elements.
        /// </summary>
        public static readonly string[] ManyToManySystemFields =
        {
            DuplicateTypeByDocuments, DuplicateTypeByFamilies,
            AllCustodians, AllSources, DuplicatesCount
        };
    }
}
