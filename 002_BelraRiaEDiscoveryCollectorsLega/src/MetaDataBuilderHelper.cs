/*
 * Turns one review record into a CollectedDocument ready for processing. It reads the id and the
 * family and extraction path values, copies every configured field into common metadata under its
 * alias, adds a stable index id and the target-matter source fields, then attaches the view files
 * and finally hashes the metadata. Records without usable family or extraction data yield null.
 * Every value is read through the record's CollectionContext, so InitMatterContext must already
 * have set WellKnownFields.
 */
using System;
using System.Linq;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Processing.MetaData;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Processors.Interface;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    internal class MetaDataBuilderHelper
    {
        public static CollectedDocument BuildDocumentMetadata(RecordReader record, out long docId)
        {
            CollectionContext context = record.Context;
            // docId is set before any early return, so callers get the id even when null comes
            // back.
            docId = record.GetInt64Value(context.WellKnownFields.Id);
            long sourceFamilyId = 0;
            byte[] sourceSourceExtractionPathBytes = null;
            string sourceSourceExtractionPathMimeTypes = null;

            // The source-side values are preferred, but only when all three of their field names
            // are configured for the matter.
            if (context.WellKnownFields.SourceFamily.IsNotNullOrEmpty()
                && context.WellKnownFields.SourceExtractionPath.IsNotNullOrEmpty()
                && context.WellKnownFields.SourceExtractionPathMimeTypes.IsNotNullOrEmpty())
            {
                sourceFamilyId = record.GetInt64Value(context.WellKnownFields.SourceFamily);
                sourceSourceExtractionPathBytes = (byte[])record.GetObjectValue(context.WellKnownFields.SourceExtractionPath);
                sourceSourceExtractionPathMimeTypes = record.GetStringValue(context.WellKnownFields.SourceExtractionPathMimeTypes);
            }

            // Falls back to the document's own family and extraction path when any source value is
            // 0, null or empty.
            if (sourceFamilyId == 0 || sourceSourceExtractionPathBytes.IsNullOrEmpty() || sourceSourceExtractionPathMimeTypes.IsNullOrEmpty())
            {
                sourceFamilyId = record.GetInt64Value(context.WellKnownFields.Family);
                sourceSourceExtractionPathBytes = (byte[])record.GetObjectValue(context.WellKnownFields.ExtractionPath);
                sourceSourceExtractionPathMimeTypes = record.GetStringValue(context.WellKnownFields.ExtractionPathMimeTypes);
            }

            if (sourceFamilyId == 0 || sourceSourceExtractionPathBytes.IsNullOrEmpty() || sourceSourceExtractionPathMimeTypes.IsNullOrEmpty())
            {
                // do not process non-flat records
                return null;
            }

            var doc = new CollectedDocument(docId, sourceFamilyId);

            foreach (CollectedFieldInfo field in context.FieldsToCollect)
            {
                // Fields with a null value are skipped, leaving no key for them in the metadata.
                object fieldValue = record.GetObjectValue(field.FieldName);

                if (fieldValue != null)
                {
                    string metaDataValue = MetaDataHelper.ConvertValueToMetadataString(fieldValue, field.Format);
                    doc.MetaData.Common[field.CollectionAlias] = metaDataValue;
                }
            }

            doc.MetaData.Common[FieldNames.IndexId] = CalculateIndexId(record);
            // The chosen family and path are written under the target matter's source field names,
            // whichever pair they were read from.
            doc.MetaData.Common[context.GlobalSettings.TargetMatterWellKnownFields.SourceFamily] = sourceFamilyId.ToString();
            doc.MetaData.Common[context.GlobalSettings.TargetMatterWellKnownFields.SourceExtractionPath] = MetaDataHelper.ConvertValueToMetadataString(sourceSourceExtractionPathBytes, null);
            doc.MetaData.Common[context.GlobalSettings.TargetMatterWellKnownFields.SourceExtractionPathMimeTypes] = sourceSourceExtractionPathMimeTypes;

            SetFilesAndViews(doc, record);
            // Hashed last, so every metadata value written above is present; the field list passed
            // in comes from OverriddenMetadataHashFields in the settings.
            doc.OverriddenMetadataHash = BuildOverriddenMatadataHash(context, doc);

            return doc;
        }

        private static byte[] BuildOverriddenMatadataHash(CollectionContext context, CollectedDocument document)
        {
            return DocumentMetaDataHashCalculation.GetMetaDataHash(document.MetaData, context.GlobalSettings.OverriddenMetadataHashFields, null);
        }

        static void SetFilesAndViews(CollectedDocument document, RecordReader record)
        {
            CollectionContext context = record.Context;

            string mimeType = record.GetStringValue(context.WellKnownFields.MimeType);

            object views = record.GetObjectValue(context.WellKnownFields.MimeTypeAndPath);
            if (views == null)
            {
                throw new Exception("Can't get a view information for document " + record.GetStringValue(context.WellKnownFields.Name));
            }

            var viewsArray = views as object[];
            if (viewsArray == null)
            {
                throw new Exception("View information for document " + record.GetStringValue(context.WellKnownFields.Name) + " is not in proper format");
            }

            var viewInfos = viewsArray.Cast<Review.API.ClientLibrary.ProductionDocumentInfoFieldValue>().ToArray();

            // The view whose mime type equals the record's becomes the main file; with no match
            // the first view is used.
            int mimeIndex = 0;
            for (int i = 0; i < viewInfos.Length; i++)
            {
                if (viewInfos[i].MimeType == mimeType)
                {
                    mimeIndex = i;
                    break;
                }
            }

            // ViewsDownloadLinks is indexed in step with the views array, so the same index picks
            // the link for the chosen view.
            string linkUrl = context.GlobalSettings.CollectUsingDownloadMethod ?
                record.Record.ViewsDownloadLinks[mimeIndex] : viewInfos[mimeIndex].Path;

            document.Files.Add(new SubFile { FileName = linkUrl });
            document.MetaData.CreateSection(linkUrl);
            document.MimeType = mimeType;

            document.Extension = record.GetStringValue(context.WellKnownFields.Extension);

            //add other views as child doc
            for (int i = 0; i < viewInfos.Length; i++)
            {
                if (i != mimeIndex)
                {
                    // Each non-main view becomes an embedded child with a copy of the parent's
                    // metadata and its own file and mime type.
                    CompositeDocument child = new CompositeDocument();
                    child.SourceRelation = SourceRelation.EmbeddedObject;
                    // The parent's section for its own file was already created, so the clone is
                    // emptied of sections before the child adds one for its own view.
                    child.MetaData = document.MetaData.Clone();
                    child.MetaData.SectionList.Clear();
                    document.ChildDocuments.Add(child);

                    string childLinkUrl = context.GlobalSettings.CollectUsingDownloadMethod ?
                        record.Record.ViewsDownloadLinks[i] : viewInfos[i].Path;

                    child.Files.Add(new SubFile { FileName = childLinkUrl });
                    child.MetaData.CreateSection(childLinkUrl);
                    child.MimeType = viewInfos[i].MimeType;
                }
            }
        }

        static string CalculateIndexId(RecordReader record)
        {
            // The service url, matter id and record id joined by "|" are hashed with MD5 into a
            // Guid, so the same record in the same matter always gets the same index id.
            string metaDataId = record.Context.ReviewServiceUrl + "|" + record.Context.MatterId + "|" + record.GetStringValue(record.Context.WellKnownFields.Id);
            return new Guid(HashCalculation.HashMD5String(metaDataId)).ToString();
        }
    }
}
