using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;
using BelraRia.EDiscovery.Processors.Interface.Processors.MetaData;

namespace BelraRia.EDiscovery.Common.Processing
{
	/// <summary>
	/// Update Metadata for derived Documents
	/// </summary>
	public class RelatedDocumentMetadataUpdater: IRelatedDocumentMetadataUpdater
	{
		private readonly ISystemMetadataUpdater systemMetadataUpdater;

		/// <summary>
		/// One logger per class, named after the declaring type.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Instantiate the <see cref="RelatedDocumentMetadataUpdater"/>
		/// </summary>
		/// <param name="systemMetadataUpdater"></param>
		public RelatedDocumentMetadataUpdater(ISystemMetadataUpdater systemMetadataUpdater)
		{
			Guard.NotNull(systemMetadataUpdater, nameof(systemMetadataUpdater));
			this.systemMetadataUpdater = systemMetadataUpdater;
		}

		/// <summary>
		/// Set the System Metadata properties on the derived <see cref="childDocument" />
		/// </summary>
		/// <param name="parentDocumentMetaData"></param>
		/// <param name="childDocument"></param>
		/// <param name="relation"></param>
		/// <param name="matterSettings"></param>
		public void UpdateDerivedDocumentMetadata(DocumentMetaData parentDocumentMetaData, BelraRia.EDiscovery.Processors.Interface.Document childDocument, SourceRelation relation, MatterSettingsDto matterSettings)
		{
			Guard.NotNull(parentDocumentMetaData, nameof(parentDocumentMetaData));
			Guard.NotNull(childDocument, nameof(childDocument));
			Guard.NotNull(matterSettings, nameof(matterSettings));

			Guard.Assert(parentDocumentMetaData.Common != null, @"parentDocumentMetaData.Common is null");
			// Source path and inherited fields are written into Common, so both parent and child
			// must have it before any change is made.
			Guard.Assert(childDocument.MetaData.Common != null, @"MetaData.Common is null");

			// Update Source Path on Child document
			systemMetadataUpdater.SetSourcePathProperty(childDocument.MetaData,
				CalculateSourcePathValue(parentDocumentMetaData, childDocument.MetaData, relation, matterSettings),
				matterSettings);

			// Runs after the source path is set; the source path field is only inherited if listed
			// in the settings and not yet on the child.
			InheritFields(parentDocumentMetaData, childDocument.MetaData, matterSettings.InheritedMetadataFields);

			if (childDocument is CompositeDocument childCompositeDocument && childCompositeDocument.ChildDocuments != null)
			{
				foreach (var attachment in childCompositeDocument.ChildDocuments)
				{
					// Recurses depth-first with the just-updated child as parent, so each
					// attachment's source path is built on its container's already extended path.
					UpdateDerivedDocumentMetadata(childDocument.MetaData, attachment, SourceRelation.Child, matterSettings);
				}
			}
		}

		/// <summary>
		/// Remove any system fields that should be on items that were not derived from another document.  
		/// For example an item from a collection job will have processing state but not source path fields
		/// </summary>
		/// <param name="documentMetaData"></param>
		/// <param name="matterSettings"></param>
		public void RemoveSourceRelatedDocumentMetadata(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings)
		{
			systemMetadataUpdater.RemoveExtraSystemMetadata(documentMetaData, matterSettings);
			systemMetadataUpdater.RemoveSourcePathProperty(documentMetaData, matterSettings);
		}

		/// <summary>
		/// Remove the inherited metadata fields from the document.
		/// </summary>
		/// <param name="documentMetaData"></param>
		/// <param name="matterSettings"></param>
		public void RemoveInheritedMetadata(DocumentMetaData documentMetaData, MatterSettingsDto matterSettings)
		{
			systemMetadataUpdater.RemoveInheritedMetadata(documentMetaData, matterSettings);
		}

		/// <summary>
		/// Calculate the source path value for the childDocumentMetaData
		/// </summary>
		/// <param name="parentDocumentMetaData"></param>
		/// <param name="childDocumentMetaData"></param>
		/// <param name="relation"></param>
		/// <param name="matterSettings"></param>
		/// <returns></returns>
		private static string CalculateSourcePathValue(DocumentMetaData parentDocumentMetaData, DocumentMetaData childDocumentMetaData, SourceRelation relation, MatterSettingsDto matterSettings)
		{
			// A derived document cannot get a source path unless its parent has a non-empty one,
			// so the whole update stops here.
			if (!parentDocumentMetaData.Common.TryGetValue(matterSettings.SourcePathField, out string parentSourcePathFieldValue) || string.IsNullOrEmpty(parentSourcePathFieldValue))
			{
				// This should be a data integrity error
				throw new InvalidOperationException(@"Parent doesn't contain SourcePath field");
			}

			if (relation == SourceRelation.Output)
			{
				// Output documents take the parent's path unchanged; every other relation adds the
				// child's own folder and file name.
				return parentSourcePathFieldValue;
			}

			childDocumentMetaData.Common.TryGetValue(FieldNames.OriginalFolder, out string childOriginalFolderValue);
			childDocumentMetaData.Common.TryGetValue(FieldNames.OriginalFileName, out string childOriginalFileNameValue);

			if (string.IsNullOrEmpty(childOriginalFileNameValue))
			{
				Log.WarnFormat("Document metadata does not contain original filename or the value is empty");
			}

			// Empty parts are skipped so no stray separators appear. Example with directory
			// separator "/" and path separator "|": parent "a.pst", folder "Inbox", file "m.msg"
			// gives "a.pst|Inbox/m.msg"; with no folder, "a.pst|m.msg".
			string relativeChildValue = string.Join(matterSettings.SourcePathDirectorySeparator,
				new[] { childOriginalFolderValue, childOriginalFileNameValue }.Where(item => !string.IsNullOrEmpty(item)));

			return string.Join(matterSettings.SourcePathPathSeparator, new[] { parentSourcePathFieldValue, relativeChildValue }.Where(item => !string.IsNullOrEmpty(item)));
		}
		
		private static void InheritFields(DocumentMetaData parentDocumentMetaData, DocumentMetaData childDocumentMetaData, IEnumerable<string> inheritedMetaDataFields)
		{
			foreach (var fieldName in inheritedMetaDataFields)
			{
				// A field is copied only when the parent has it and the child has no value of its
				// own, so values set by the child's processor always win.
				if (parentDocumentMetaData.Common.TryGetValue(fieldName, out string parentDocumentFieldValue) &&
					!childDocumentMetaData.Common.TryGetValue(fieldName, out string childDocumentFieldValue))
				{
					childDocumentMetaData.Common.SetInheritedProperty(fieldName, parentDocumentFieldValue);
				}
			}
		}
	}
}
