/*
 * Describes which documents a processing step accepts: a DocumentPattern, optionally narrowed to
 * documents produced by a named producer on a named output pin. The constructor keeps producer and
 * pin either both set or both null, and Parse goes through it, so XML input obeys the same rule.
 * ToXml writes only the parts that are set, so its output parses back to an equal value. Equality
 * and hashing cover all three parts. SpecialDocumentUnknown, an Any pattern with no producer, is
 * the marker value that IsSpecialDocumentUnknown detects.
 */
using System;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Container with <see cref="PatternType"/> and <see cref="PatternText"/> of mask for document (actually for a pipe)
    /// </summary>
    public struct DocumentProcessingStepPattern
    {
        /// <summary>
        /// Processing Step Pattern representing "Do not know!" document value
        /// </summary>
        public static readonly DocumentProcessingStepPattern SpecialDocumentUnknown = new DocumentProcessingStepPattern(DocumentPattern.Any);

        /// <summary>
        /// Xml tag name for document pattern definition
        /// </summary>
        public static readonly string DocumentProcessingStepPatternTag = "DocumentProcessingStepPattern";

        /// <summary>
        /// These attribute names are shared by Parse and ToXml; changing either one breaks
        /// round-tripping with existing XML.
        /// </summary>
        private const string DocumentProducerAttribute = "producedBy";
        private const string OutputPinNameAttribute = "outputPin";

        public DocumentPattern DocumentPattern { get; private set; }
        /// <summary>
        /// DocumentProducer and OutputPinName are either both null or both non-null; the
        /// constructor enforces this.
        /// </summary>
        public string DocumentProducer { get; private set; }
        public string OutputPinName { get; private set; }

        /// <summary>
        /// Builds a pattern with no producer and no pin, which passes the pairing check.
        /// </summary>
        public DocumentProcessingStepPattern(DocumentPattern documentPattern) : this(documentPattern, null, null)
        {
            
        }

        public DocumentProcessingStepPattern(DocumentPattern documentPattern, string documentProducer, string outputPinName) : this()
        {
            DocumentPattern = documentPattern;
            // Rejects a producer without a pin and a pin without a producer. For example,
            // (pattern, "Extractor", null) throws an ArgumentException naming outputPinName. Empty
            // strings count as set, so ("", "") is accepted.
            if (documentProducer != null && outputPinName == null || documentProducer == null && outputPinName != null)
            {
                throw new ArgumentException(string.Format("Invalid DocumentProcessingStepPattern for pattern of type '{0}' and value '{1}': \r\ndocumentProducer='{2}', outputPinName='{3}'.\r\noutputPinName should be null if documentProducer is null and should have valid value if documentProducer has valid value",
                    documentPattern.PatternType, documentPattern.PatternText, documentProducer, outputPinName), "outputPinName");
            }
            DocumentProducer = documentProducer;
            OutputPinName = outputPinName;
        }

        /// <summary>
        /// Prints the pattern alone, or appends its source, e.g. "&lt;pattern&gt; from
        /// Extractor/pin:Out".
        /// </summary>
        public override string ToString()
        {
            if (DocumentProducer == null) {
                return DocumentPattern.ToString();
            }
            else {
                return string.Format("{0} from {1}/pin:{2}", DocumentPattern.ToString(), DocumentProducer,
                    OutputPinName);

            }
        }

        public static bool IsSpecialDocumentUnknown(DocumentProcessingStepPattern document)
        {
            return document.IsSpecialDocumentUnknown();
        }

        /// <summary>
        /// True only for an Any pattern with no producer and no pin, so an Any pattern restricted
        /// to a producer's pin is not the special value.
        /// </summary>
        public bool IsSpecialDocumentUnknown()
        {
            return DocumentPattern.IsAny() && DocumentProducer == null && OutputPinName == null;
        }

        public static DocumentProcessingStepPattern Parse(XElement xDocumentProcessingStepPattern)
        {
            if (xDocumentProcessingStepPattern == null) throw new ArgumentNullException("xDocumentProcessingStepPattern");
            // The XName is compared with the string through implicit conversion, so the root must
            // be the unqualified tag with no namespace.
            if (xDocumentProcessingStepPattern.Name != DocumentProcessingStepPatternTag) {
                throw new InvalidOperationException("Cannot parse xml: root is unrecognized. Should be: "+DocumentProcessingStepPatternTag);
            }
            var xDocumentPattern = xDocumentProcessingStepPattern.Element(DocumentPattern.DocumentPatternTag);
            if (xDocumentPattern == null) {
                throw new InvalidOperationException("Cannot parse xml: element is not found: "+DocumentPattern.DocumentPatternTag);
            }
            var documentPattern = DocumentPattern.Parse(xDocumentPattern);
            // A missing attribute becomes null; if only one of the two is present, the constructor
            // throws an ArgumentException.
            var producedBy = xDocumentProcessingStepPattern.Attribute(DocumentProducerAttribute);
            var outputPinName = xDocumentProcessingStepPattern.Attribute(OutputPinNameAttribute);
            return new DocumentProcessingStepPattern(documentPattern, producedBy == null ? null : producedBy.Value,
                outputPinName == null ? null : outputPinName.Value);
        }

        public XElement ToXml()
        {
            var xDocumentProcessingStepPattern = new XElement(DocumentProcessingStepPatternTag, DocumentPattern.ToXml());
            // Null parts are left out rather than written empty, because an empty attribute would
            // parse back as an empty string and break equality.
            if (DocumentProducer != null)
            {
                xDocumentProcessingStepPattern.SetAttributeValue(DocumentProducerAttribute, DocumentProducer);
            }
            if (OutputPinName != null)
            {
                xDocumentProcessingStepPattern.SetAttributeValue(OutputPinNameAttribute, OutputPinName);
            }
            return xDocumentProcessingStepPattern;
        }

        #region Equality members

        public bool Equals(DocumentProcessingStepPattern other)
        {
            // The string parts compare by value through object.Equals, which treats two nulls as
            // equal.
            return other.DocumentPattern.Equals(DocumentPattern) && Equals(other.DocumentProducer, DocumentProducer) && Equals(other.OutputPinName, OutputPinName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(DocumentProcessingStepPattern)) return false;
            return Equals((DocumentProcessingStepPattern)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 before each xor mixes the parts in order, so swapping the
                // producer and pin values usually changes the hash; null parts add 0.
                var result = DocumentPattern.GetHashCode();
                result = (result * 397) ^ (DocumentProducer != null ? DocumentProducer.GetHashCode() : 0);
                result = (result * 397) ^ (OutputPinName != null ? OutputPinName.GetHashCode() : 0);
                return result;
            }
        }

        public static bool operator ==(DocumentProcessingStepPattern left, DocumentProcessingStepPattern right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DocumentProcessingStepPattern left, DocumentProcessingStepPattern right)
        {
            return !left.Equals(right);
        }

        #endregion
    }
}
