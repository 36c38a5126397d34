// Stand-in for the platform's document pattern (Processors.Interface.DataTypes): what documents a
// processor pin takes or gives - any document, a mime type or a file extension.
using System;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Processors.Interface.DataTypes
{
    public struct DocumentPattern : IEquatable<DocumentPattern>
    {
        /// <summary>
        /// Xml tag name of a document pattern.
        /// </summary>
        public static readonly string DocumentPatternTag = "DocumentPattern";

        private const string TypeAttribute = "type";
        private const string TextAttribute = "value";

        /// <summary>
        /// Any document; also the default value.
        /// </summary>
        public static readonly DocumentPattern Any = new DocumentPattern(DocumentPatternType.Any, null);

        private DocumentPattern(DocumentPatternType patternType, string patternText)
        {
            PatternType = patternType;
            PatternText = patternText;
        }

        public DocumentPatternType PatternType { get; }

        /// <summary>
        /// The mime type or extension; null for Any.
        /// </summary>
        public string PatternText { get; }

        public static DocumentPattern MimeType(string mimeType) => new DocumentPattern(DocumentPatternType.MimeType, mimeType);

        public static DocumentPattern Extension(string extension) => new DocumentPattern(DocumentPatternType.Extension, extension);

        public bool IsAny() => PatternType == DocumentPatternType.Any;

        public bool IsMimeType() => PatternType == DocumentPatternType.MimeType;

        public bool IsExtension() => PatternType == DocumentPatternType.Extension;

        public static DocumentPattern Parse(XElement xDocumentPattern)
        {
            if (xDocumentPattern.Name != DocumentPatternTag)
            {
                throw new InvalidOperationException("Cannot parse xml: root is unrecognized. Should be: " + DocumentPatternTag);
            }

            var type = (DocumentPatternType)Enum.Parse(typeof(DocumentPatternType), (string)xDocumentPattern.Attribute(TypeAttribute));
            return type == DocumentPatternType.Any ? Any : new DocumentPattern(type, (string)xDocumentPattern.Attribute(TextAttribute));
        }

        public XElement ToXml()
        {
            return new XElement(DocumentPatternTag,
                new XAttribute(TypeAttribute, PatternType),
                PatternText == null ? null : new XAttribute(TextAttribute, PatternText));
        }

        /// <summary>
        /// Mime types and extensions compare without regard to case.
        /// </summary>
        public bool Equals(DocumentPattern other)
        {
            return PatternType == other.PatternType && string.Equals(PatternText, other.PatternText, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj) => obj is DocumentPattern other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                return ((int)PatternType * 397) ^ (PatternText == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(PatternText));
            }
        }

        public static bool operator ==(DocumentPattern left, DocumentPattern right) => left.Equals(right);

        public static bool operator !=(DocumentPattern left, DocumentPattern right) => !left.Equals(right);

        public override string ToString() => IsAny() ? PatternType.ToString() : PatternType + ":" + PatternText;
    }

    public enum DocumentPatternType
    {
        Any,
        MimeType,
        Extension
    }
}
