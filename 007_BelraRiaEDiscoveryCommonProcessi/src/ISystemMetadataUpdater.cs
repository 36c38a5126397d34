using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Edits system metadata fields on a stored document. Each call takes the matter settings,
    /// which may decide the field names or which fields apply. SetSourcePathProperty and
    /// RemoveSourcePathProperty are paired, one writing and one removing the same property.
    /// </summary>
    public interface ISystemMetadataUpdater
    {
        /// <summary>
        /// Removes metadata from the document that was inherited from the source.
        /// In case of email parent it removes meta data that was inherited by the email.
        /// </summary>
        /// <param name="documentMetaData"></param>
        /// <param name="matterSettings"></param>
        void RemoveInheritedMetadata(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings);

        /// <summary>
        /// Removes all extra're system metadata fields from the document.
        /// </summary>
        /// <param name="documentMetaData"></param>
        /// <param name="matterSettings"></param>
        void RemoveExtraSystemMetadata(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings);

        /// <summary>
        /// Removes the source path property from the document. 
        /// </summary>
        /// <param name="documentMetaData"></param>
        /// <param name="matterSettings"></param>
        void RemoveSourcePathProperty(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings);
        
        /// <summary>
        /// Sets the source path property on the document.
        /// </summary>
        /// <param name="documentMetaData">document that is saved.</param>
        /// <param name="sourcePathValue">value that is saved.</param>
        /// <param name="matterSettings">settings for the matter.</param>
        void SetSourcePathProperty(DocumentMetaData documentMetaData, string sourcePathValue, MatterSettingsDto matterSettings);
    }
}
