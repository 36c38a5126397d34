using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Keeps child document metadata in line with its parent through a SourceRelation. Every call
    /// takes the matter settings, since what counts as derived metadata may depend on the matter.
    /// </summary>
    public interface IRelatedDocumentMetadataUpdater
    {
        /// <summary>
        /// Updates child metadata with parent metadata based on the given relation.
        /// </summary>
        /// <param name="parentDocumentMetaData"></param>
        /// <param name="childDocument"></param>
        /// <param name="relation"></param>
        /// <param name="matterSettings"></param>
        void UpdateDerivedDocumentMetadata(DocumentMetaData parentDocumentMetaData, BelraRia.EDiscovery.Processors.Interface.Document childDocument, SourceRelation relation, MatterSettingsDto matterSettings);
        
        /// <summary>
        /// Removes all child metadata that was created based on a source relation.
        /// </summary>
        /// <param name="documentMetaData"></param>
        /// <param name="matterSettings"></param>
        void RemoveSourceRelatedDocumentMetadata(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings);

        /// <summary>
        /// Same signature as ISystemMetadataUpdater.RemoveInheritedMetadata, so one class can
        /// implement both interfaces with a single method.
        /// </summary>
        void RemoveInheritedMetadata(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings);
    }
}
