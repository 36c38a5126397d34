// Stand-in for the platform's document model (Processors.Interface): files, metadata and type of a
// document handed from a collector or processor to the platform.
using System.Collections.Generic;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public class Document
    {
        public List<SubFile> Files { get; } = new List<SubFile>();
        public DocumentMetaData MetaData { get; set; } = new DocumentMetaData();
        public string MimeType { get; set; }
        public string Extension { get; set; }
        public SourceRelation SourceRelation { get; set; }
    }

    /// <summary>
    /// A document that carries its child documents (attachments, other views).
    /// </summary>
    public class CompositeDocument : Document
    {
        public List<Document> ChildDocuments { get; set; } = new List<Document>();
    }

    public class SubFile
    {
        public string FileName { get; set; }
    }

    /// <summary>
    /// How a document relates to the document it came from.
    /// </summary>
    public enum SourceRelation
    {
        Output,
        Child,
        EmbeddedObject
    }

    /// <summary>
    /// A document that brings its own metadata hash instead of the one the platform computes.
    /// </summary>
    public interface IMetadataHashOverride
    {
        byte[] OverriddenMetadataHash { get; }
    }
}
