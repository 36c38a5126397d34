using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Document processing.
    /// </summary>
    [ServiceContract]
    public interface IDocumentsProcessing
    {
        /// <summary>
        /// <para>Checks document on MetaData hash and (if exist) isDeleted = 0.</para>
        /// <para>If exists sets isDeleted = 0.</para>
        /// </summary>
        /// <param name="matterId">Id of a matter.</param>
        /// <param name="metaDataHash">Hash of document's metadata.</param>
        /// <param name="binariesHashes">Hashes of document's binaries.</param>
        /// <param name="previousVersionActionIds">Action IDs of a previous version.</param>
        [OperationContract]
        bool CheckExistenceDocumentOnMetaDataAndBinaries(long matterId, string metaDataHash, string[] binariesHashes, long[] previousVersionActionIds);

        /// <summary>
        /// <para>Checks document on MetaData hash and (if exist) isDeleted = 0.</para>
        /// <para>If exists sets isDeleted = 0</para>
        /// </summary>
        /// <param name="matterId">Id of a matter.</param>
        /// <param name="base64Hash">Hash of document's metadata.</param>
        /// <param name="previousVersionActionIds">Action IDs of a previous version.</param>
        [OperationContract]
        bool CheckExistenceDocumentOnMetaData(long matterId, string base64Hash, long[] previousVersionActionIds);

        /// <summary>
        /// <para><see cref="CheckExistenceDocumentOnMetaDataAndBinaries(long,string,string[],long[])"/></para>
        /// <para><see cref="CheckExistenceDocumentOnMetaData(long,string,long[])"/></para>
        /// </summary>
        [OperationContract]
        Dictionary<int, CheckExistenceResult> CheckAndRegister(IEnumerable<FileContentHash> files);

        /// <summary>
        /// Gets all updated jobs.
        /// </summary>
        /// <param name="processingServiceId">Processing Service <see cref="ServiceInfoDto.VmId"/></param>
        /// <param name="initialRequest">True or false</param>
        /// <returns>List of updated jobs.</returns>
        [OperationContract]
        JobShortDataDto[] GetUpdatedJobDetails(Guid processingServiceId, bool initialRequest);

        /// <summary>
        /// <para>Allocates document ids in the shared document storage.</para>
        /// <para>These ids will count towards the matter's document count.</para>
        /// <para>
        /// Should not be used by deamon or smart client,
        /// but by the documentviewer for extracted (password protected) zip
        /// files and by legal review to create new documents.
        /// </para>
        /// </summary>
        /// <param name="count">Amount of document ids to allocate.</param>
        [OperationContract]
        ICollection<long> AllocateDocumentIds(int count);
    }

    /// <summary>
    /// Return value for created action
    /// </summary>
    public enum CheckExistenceStatus
    {
        /// <summary>
        /// Completely equal document with identified SourceID = 0 was founded.
        /// Action must be merged with founded document.
        /// </summary>
        DocumentWithSourceZeroWasFund = 0,

        /// <summary>
        /// Partial equal document with equal metadata or (and) attachment
        /// is not new.
        /// But document with the same MetaDataHash was founded.
        /// </summary>
        DuplicateAttachmentWasAddedFull = 1,

        /// <summary>
        /// Partial equal document with identical duplicate atachment and (and) metadata was found
        /// spite of new atachment was added.
        /// </summary>
        DuplicateAttachmentWasAddedPartial = 2,

        /// <summary>
        /// The full duplicate of atachment was appeared in document.
        /// </summary>
        DuplicateAttachmentWasNotAdded = 3,

        /// <summary>
        /// Document is new. No metadata or (and) attachment can be found
        /// in calculated cache.
        /// Action won't be merged.
        /// </summary>
        DocumentIsNew = 4,

        /// <summary>
        ///  Document is partial equal, but  no MetaDataHash  and parent document no NewFileHash..
        /// </summary>
        AttachmentIsNew = 5,

        /// <summary>
        /// Deduplication only check DedupePattern (all the fields involved).
        /// The document is partial equal and DedupePattern is unique, so is new.
        /// </summary>
        AttachmentIsNewAndDedupeIsWrong = 6,

        /// <summary>
        ///  Document is equal, but isDeleted is completely set to 1.
        ///  Under this status no deduplication or other option involved.
        /// </summary>
        DeletedDocument = 7
    }

}
