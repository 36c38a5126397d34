using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Processing.Constants;
using BelraRia.EDiscovery.Common.Tools.Extensions;


namespace BelraRia.EDiscovery.Common.Processing
{
	public interface IProcessDefinition
	{
		IProcessorsConfiguration Configuration { get; }
		IProcessRules Rules { get; }

		/// <summary>
		/// Step patterns defined by the engine, separate from the custom ones users add.
		/// </summary>
		IEnumerable<DocumentProcessingStepPattern> KnownDocumentProcessingStepPatterns { get; }

		IEnumerable<DocumentProcessingStepPattern> CustomDocumentProcessingStepPatterns { get; }

		IEnumerable<DocumentProcessingStepPattern> GetPossibleDocuments();

		/// <summary>
		/// Creates a deep copy clone of this process definition
		/// </summary>
		/// <param name="overrideRules"></param>
		/// <param name="overrideConfiguration"></param>
		/// <returns></returns>
		IProcessDefinition DeepClone(IProcessRules overrideRules = null, IProcessorsConfiguration overrideConfiguration = null);

		/// <summary>
		/// These rules use conditions that are not available in the engine.
		/// </summary>
		/// <returns></returns>
		IEnumerable<DocumentProcessingStepPattern> GetInvalidIndexingRules();

		/// <summary>
		/// These rules use conditions that are not available in the engine.
		/// </summary>
		/// <returns></returns>
		IEnumerable<DocumentProcessingStepPattern> GetInvalidDeletingRules();

		/// <summary>
		/// These rules use conditions that are not available in the engine.
		/// </summary>
		/// <returns></returns>
		IEnumerable<DocumentProcessingRule> GetInvalidProcessingRules();
		/// <summary>
		/// The return value reports whether the collection changed; the change event is raised for
		/// custom patterns.
		/// </summary>
		bool AddCustomDocumentProcessingStepPattern(DocumentProcessingStepPattern document);
		bool RemoveCustomDocumentProcessingStepPattern(DocumentProcessingStepPattern document);
		bool IsCustomDocumentProcessingStepPattern(DocumentProcessingStepPattern document);
		event System.Collections.Specialized.NotifyCollectionChangedEventHandler CustomDocumentsCollectionChanged;
	}
}
