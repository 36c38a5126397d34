/*
 * Pairs a document step pattern with the id of the processor that handles matching documents, and
 * converts the pair to and from a DocumentProcessingRule element. The element's child holds the
 * pattern and its processBy attribute holds the id. Parse and ToXml are inverses, and equality
 * compares both parts by value.
 */
using System;
using System.Xml.Linq;

using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing
{
	public struct DocumentProcessingRule
	{
		public static readonly string DocumentProcessingRuleTag = "DocumentProcessingRule";
		private const string ProcessByAttribute = "processBy";

		public DocumentProcessingRule(DocumentProcessingStepPattern document, string processorId) : this()
		{
			Document = document;
			ProcessorId = processorId;
		}

		#region Public properties

		public DocumentProcessingStepPattern Document { get; private set; }

		public string ProcessorId { get; private set; }

		#endregion

		public static DocumentProcessingRule Parse(XElement xDocumentProcessingRule)
		{
			// A wrong root name is rejected before any child element or attribute is read.
			xDocumentProcessingRule.EnsureHasName(DocumentProcessingRuleTag);
			var document = DocumentProcessingStepPattern.Parse(xDocumentProcessingRule.GetElement(DocumentProcessingStepPattern.DocumentProcessingStepPatternTag));
			var processor = xDocumentProcessingRule.GetAttributeValue(ProcessByAttribute);
			return new DocumentProcessingRule(document, processor);
		}

		public XElement ToXml()
		{
			// XAttribute rejects a null value, so a rule with a null ProcessorId, including
			// default(DocumentProcessingRule), cannot be written to XML.
			return new XElement(DocumentProcessingRuleTag, Document.ToXml(), new XAttribute(ProcessByAttribute, ProcessorId));
		}

		#region Equality members

		public bool Equals(DocumentProcessingRule other)
		{
			return other.Document.Equals(Document) && Equals(other.ProcessorId, ProcessorId);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (obj.GetType() != typeof(DocumentProcessingRule)) return false;
			return Equals((DocumentProcessingRule)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// A null ProcessorId contributes 0, which keeps the hash consistent with the
				// null-aware Equals above.
				return (Document.GetHashCode() * 397) ^ (ProcessorId != null ? ProcessorId.GetHashCode() : 0);
			}
		}

		public static bool operator ==(DocumentProcessingRule left, DocumentProcessingRule right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(DocumentProcessingRule left, DocumentProcessingRule right)
		{
			return !left.Equals(right);
		}

		#endregion
	}
}
