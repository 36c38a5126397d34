using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Processors.Interface;

namespace BelraRia.EDiscovery.Common.Processing
{
	/// <summary>
	/// Represents document processing rules.
	/// The collection is mutable - all collections provided by the class are immutable.
	/// </summary>
	public class ProcessRules : IProcessRules
	{
		internal const string ProcessRulesTag = "ProcessRules";
		private const string IndexingTag = "IndexingList";
		private const string DeletingTag = "DeletingList";
		private const string ProcessingTag = "ProcessingList";

		/// <summary>
		/// Indexing and deleting are sets, so adding the same pattern twice keeps one entry;
		/// processing is a list and relies on SetProcessedBy to avoid duplicates.
		/// </summary>
		private HashSet<DocumentProcessingStepPattern> indexing = new HashSet<DocumentProcessingStepPattern>();
		private HashSet<DocumentProcessingStepPattern> deleting = new HashSet<DocumentProcessingStepPattern>();
		private List<DocumentProcessingRule> processing = new List<DocumentProcessingRule>();

		#region Indexing Imp

		/// <summary>
		/// Gets all indexed documents.
		/// </summary>
		/// <returns>New immutable list of indexed documents.</returns>
		public IEnumerable<DocumentProcessingStepPattern> GetAllIndexedDocuments()
		{
			return indexing.ToList().AsReadOnly();
		}

		/// <summary>
		/// Determines whether the specified document is indexed.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <returns>
		/// <c>true</c> if the specified document is indexed; otherwise, <c>false</c>.
		/// </returns>
		public bool IsIndexed(DocumentProcessingStepPattern document)
		{
			return indexing.Contains(document);
		}

		/// <summary>
		/// Sets the indexed state for the document.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void SetIndexed(DocumentProcessingStepPattern document, bool value)
		{
			// The change event fires only when the state really flips; setting the current value
			// again is a no-op with no event.
			bool prev = IsIndexed(document);
			if (prev != value)
			{
				if (value)
					indexing.Add(document);
				else
					indexing.Remove(document);
				// State is read back after the change, and if it did not move the call throws
				// rather than raising an event with equal old and new values.
				bool curr = IsIndexed(document);
				if (prev != curr)
					InvokeIsIndexedChanged(document, prev, curr);
				else
					throw new InvalidOperationException(@"Requested change failed");
			}
		}

		/// <summary>
		/// Occurs when value changed for any <see cref="DocumentProcessingStepPattern"/>.
		/// </summary>
		public event EventHandler<IsIndexedChangedEventArgs> IsIndexedChanged;

		/// <summary>
		/// Invokes the is indexed changed event handler.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="oldValue">if set to <c>true</c> [old value].</param>
		/// <param name="newValue">if set to <c>true</c> [new value].</param>
		private void InvokeIsIndexedChanged(DocumentProcessingStepPattern document, bool oldValue, bool newValue)
		{
			EventHandler<IsIndexedChangedEventArgs> handler = IsIndexedChanged;
			if (handler != null)
				handler(this, new IsIndexedChangedEventArgs(document, oldValue, newValue));
		}

		#endregion

		#region Deleting Imp

		/// <summary>
		/// Gets all deleted documents.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<DocumentProcessingStepPattern> GetAllDeletedDocuments()
		{
			return deleting.ToList().AsReadOnly();
		}

		/// <summary>
		/// Determines whether [is deleted] [the specified document].
		/// </summary>
		/// <param name="document">The document.</param>
		/// <returns>
		/// <c>true</c> if [is deleted] [the specified document]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsDeleted(DocumentProcessingStepPattern document)
		{
			return deleting.Contains(document);
		}

		/// <summary>
		/// Sets the deleted.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void SetDeleted(DocumentProcessingStepPattern document, bool value)
		{
			// Same rule as SetIndexed: no event on a redundant call, and an exception if the set
			// did not change.
			bool prev = IsDeleted(document);
			if (prev != value)
			{
				if (value)
					deleting.Add(document);
				else
					deleting.Remove(document);
				bool curr = IsDeleted(document);
				if (prev != curr)
					InvokeIsDeletedChanged(document, prev, curr);
				else
					throw new InvalidOperationException(@"Requested change failed");
			}
		}

		/// <summary>
		/// Occurs when value changed for any <see cref="DocumentProcessingStepPattern"/>.
		/// </summary>
		public event EventHandler<IsDeletedChangedEventArgs> IsDeletedChanged;

		/// <summary>
		/// Invokes the is deleted changed event handler.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="oldValue">if set to <c>true</c> [old value].</param>
		/// <param name="newValue">if set to <c>true</c> [new value].</param>
		private void InvokeIsDeletedChanged(DocumentProcessingStepPattern document, bool oldValue, bool newValue)
		{
			EventHandler<IsDeletedChangedEventArgs> handler = IsDeletedChanged;
			if (handler != null)
				handler(this, new IsDeletedChangedEventArgs(document, oldValue, newValue));
		}

		#endregion

		#region Processing Imp

		/// <summary>
		/// Gets all processing rules.
		/// </summary>
		/// <returns>New immutable list of all processing rules.</returns>
		public IEnumerable<DocumentProcessingRule> GetAllProcessingRules()
		{
			return processing.ToList().AsReadOnly();
		}

		/// <summary>
		/// Determines whether provided documents is processed by the processor.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="processorId">The processor identifier.</param>
		/// <returns>
		/// <c>true</c> if document is process by the processor; otherwise, <c>false</c>.
		/// </returns>
		public bool IsProcessedBy(DocumentProcessingStepPattern document, string processorId)
		{
			// Equality on both document and processor name; a document may be routed to several
			// processors, one rule per pair.
			return processing.Where(r => r.Document == document && r.ProcessorId == processorId).Any();
		}

		/// <summary>
		/// Sets the processed by.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="processorId">The processor identifier.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void SetProcessedBy(DocumentProcessingStepPattern document, string processorId, bool value)
		{
			// Unlike the other setters there is no read-back check, so the event reports the
			// requested value; Remove takes out the first rule equal to a newly built one.
			bool prev = IsProcessedBy(document, processorId);
			if (prev != value)
			{
				if (value)
					processing.Add(new DocumentProcessingRule(document, processorId));
				else
					processing.Remove(new DocumentProcessingRule(document, processorId));
				InvokeIsProcessedChanged(document, processorId, prev, value);
			}
		}

		/// <summary>
		/// Occurs when value changed for any <see cref="DocumentProcessingRule"/>.
		/// </summary>
		public event EventHandler<ProcessingChangedEventArgs> IsProcessedChanged;

		/// <summary>
		/// Invokes the is processed changed event.
		/// </summary>
		/// <param name="outputDocument">The output document.</param>
		/// <param name="processorId">The processor identifier.</param>
		/// <param name="oldValue">if set to <c>true</c> [old value].</param>
		/// <param name="newValue">if set to <c>true</c> [new value].</param>
		private void InvokeIsProcessedChanged(DocumentProcessingStepPattern outputDocument, string processorId, bool oldValue, bool newValue)
		{
			EventHandler<ProcessingChangedEventArgs> handler = IsProcessedChanged;
			if (handler != null)
				handler(this, new ProcessingChangedEventArgs(outputDocument, processorId, oldValue, newValue));
		}

		#endregion

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// All three lists are emptied before one Cleared event; no per-item change events are
			// raised.
			indexing.Clear();
			deleting.Clear();
			processing.Clear();
			InvokeCleared();
		}

		/// <summary>
		/// Occurs when <see cref="Clear"/> is called.
		/// </summary>
		public event EventHandler Cleared;

		/// <summary>
		/// Calls event handlers when <see cref="Clear"/> called.
		/// </summary>
		public void InvokeCleared()
		{
			EventHandler handler = Cleared;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Creates deep clone of self.
		/// </summary>
		/// <returns>Deep clone of self as <see cref="IProcessRules"/>.</returns>
		public IProcessRules DeepClone()
		{
			// The sets and list are copied, but the pattern and rule objects inside them are
			// shared with the original.
			return new ProcessRules
			{
				indexing = new HashSet<DocumentProcessingStepPattern>(indexing),
				deleting = new HashSet<DocumentProcessingStepPattern>(deleting),
				processing = processing.ToList()
			};
		}

		/// <summary>
		/// Parses the specified x rules.
		/// </summary>
		/// <param name="xRules">The x rules.</param>
		/// <returns>New instance of process rules.</returns>
		public static ProcessRules Parse(XElement xRules)
		{
			xRules.EnsureHasName(ProcessRulesTag);
			ProcessRules result = new ProcessRules();

			// Rules are loaded through the public setters, so any handlers are not yet attached
			// and no events escape; duplicate entries in the XML collapse to one.
			xRules.GetElement(IndexingTag)
				.Elements(DocumentProcessingStepPattern.DocumentProcessingStepPatternTag)
				.Select(DocumentProcessingStepPattern.Parse)
				.ForEach(docPattern => result.SetIndexed(docPattern, true));
			// GetElement is only called when the list is present, so XML without a deleting list
			// loads with nothing deleted instead of failing.
			if (xRules.Elements(DeletingTag).Any()) // Delete list may not exist in saved project, not filter's XML.
			{
				xRules.GetElement(DeletingTag)
					.Elements(DocumentProcessingStepPattern.DocumentProcessingStepPatternTag)
					.Select(DocumentProcessingStepPattern.Parse)
					.ForEach(docPattern => result.SetDeleted(docPattern, true));
			}
			xRules.GetElement(ProcessingTag)
				.Elements(DocumentProcessingRule.DocumentProcessingRuleTag)
				.Select(DocumentProcessingRule.Parse)
				.ForEach(rule => result.SetProcessedBy(rule.Document, rule.ProcessorId, true));

			return result;
		}

		/// <summary>
		/// Converts to XML.
		/// </summary>
		/// <returns>New XML element that represents self.</returns>
		public XElement ToXml()
		{
			// The deleting list is always written, even when empty, so Parse reads it back on
			// reload.
			return new XElement(ProcessRulesTag,
				new XElement(IndexingTag,
					indexing.Select(i => i.ToXml())),
				new XElement(DeletingTag,
					deleting.Select(d => d.ToXml())),
				new XElement(ProcessingTag,
					processing.Select(r => r.ToXml()))
			);
		}
	}
}
