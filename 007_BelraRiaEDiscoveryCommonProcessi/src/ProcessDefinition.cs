/*
 * Pairs process rules with a processor configuration and keeps two extra sets of document
 * patterns, known and custom. GetPossibleDocuments merges the configured processors' extension
 * inputs and non-Any outputs with both sets and the special unknown pattern. The GetInvalid
 * methods and both Add methods check against that result, which is rebuilt on every call, so
 * configuration changes show at once. Only changes to the custom set raise
 * CustomDocumentsCollectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class ProcessDefinition : IProcessDefinition
    {
        private readonly IProcessorsConfiguration processorsConfiguration;
        private readonly IProcessRules processRules;
        /// <summary>
        /// Known patterns are kept only when not already possible at the time of adding, and adding
        /// them raises no event.
        /// </summary>
        private readonly HashSet<DocumentProcessingStepPattern> knownDocumentProcessingStepPattern = new HashSet<DocumentProcessingStepPattern>();
        /// <summary>
        /// Each successful add or remove here raises CustomDocumentsCollectionChanged with that
        /// single pattern.
        /// </summary>
        private readonly HashSet<DocumentProcessingStepPattern> customDocumentProcessingStepPatterns = new HashSet<DocumentProcessingStepPattern>();

        internal ProcessDefinition(IProcessRules processRules, IProcessorsConfiguration processorsConfiguration)
        {
            this.processRules = processRules;
            this.processorsConfiguration = processorsConfiguration;
        }

        public IProcessorsConfiguration Configuration
        {
            get { return processorsConfiguration; }
        }

        public IProcessRules Rules
        {
            get { return processRules; }
        }

        /// <summary>
        /// Returns the live set, so callers see later additions, and enumerating it while a pattern
        /// is being added throws InvalidOperationException.
        /// </summary>
        public IEnumerable<DocumentProcessingStepPattern> KnownDocumentProcessingStepPatterns
        {
            get
            {
                return knownDocumentProcessingStepPattern;
            }
        }

        public IEnumerable<DocumentProcessingStepPattern> CustomDocumentProcessingStepPatterns
        {
            get
            {
                return customDocumentProcessingStepPatterns;
            }
        }

        /// <summary>
        /// Lazily evaluated; GetPossibleDocuments is rebuilt for each indexed document checked, so
        /// cost grows with rules times possible patterns.
        /// </summary>
        public IEnumerable<DocumentProcessingStepPattern> GetInvalidIndexingRules()
        {
            return Rules.GetAllIndexedDocuments().Where(d => !GetPossibleDocuments().Contains(d));
        }

        public IEnumerable<DocumentProcessingStepPattern> GetInvalidDeletingRules()
        {
            // Deleting rules whose document is not among the possible documents.
            return Rules.GetAllDeletedDocuments().Where(d => !GetPossibleDocuments().Contains(d));
        }

        /// <summary>
        /// Iterator that runs only when enumerated; each rule is yielded at most once, for the
        /// first failed check: document not possible, processor not configured, or processor not
        /// applicable to that document.
        /// </summary>
        public IEnumerable<DocumentProcessingRule> GetInvalidProcessingRules()
        {
            foreach (DocumentProcessingRule rule in Rules.GetAllProcessingRules())
            {
                if (!GetPossibleDocuments().Contains(rule.Document))
                    yield return rule;
                else if (!Configuration.GetAllProcessors().Contains(rule.ProcessorId))
                    yield return rule;
                else if (!Configuration.GetApplicableProcessors(rule.Document).Contains(rule.ProcessorId))
                    yield return rule;
            }
        }

        /// <summary>
        /// Returns false both when the pattern is already possible and when it is already known.
        /// Since possible documents include both sets, known and custom patterns added through
        /// these methods stay disjoint.
        /// </summary>
        public bool AddKnownDocumentProcessingStepPattern(DocumentProcessingStepPattern document)
        {
            if (!GetPossibleDocuments().Contains(document))
            {
                if (knownDocumentProcessingStepPattern.Add(document))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The event is raised only after the set actually grew.
        /// </summary>
        public bool AddCustomDocumentProcessingStepPattern(DocumentProcessingStepPattern document)
        {
            if (!GetPossibleDocuments().Contains(document))
            {
                if (customDocumentProcessingStepPatterns.Add(document))
                {
                    InvokeCustomExtensionsCollectionChanged(NotifyCollectionChangedAction.Add, new[] { document });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removing a pattern that isn't custom returns false and raises nothing.
        /// </summary>
        public bool RemoveCustomDocumentProcessingStepPattern(DocumentProcessingStepPattern document)
        {
            if (customDocumentProcessingStepPatterns.Remove(document))
            {
                InvokeCustomExtensionsCollectionChanged(NotifyCollectionChangedAction.Remove, new[] { document });
                return true;
            }
            return false;
        }

        public bool IsCustomDocumentProcessingStepPattern(DocumentProcessingStepPattern document)
        {
            return customDocumentProcessingStepPatterns.Contains(document);
        }

        public event NotifyCollectionChangedEventHandler CustomDocumentsCollectionChanged;
        public void InvokeCustomExtensionsCollectionChanged(NotifyCollectionChangedAction action, IList changedItem)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call can't cause a NullReferenceException.
            NotifyCollectionChangedEventHandler customExtensionsCollectionChanged = CustomDocumentsCollectionChanged;
            if (customExtensionsCollectionChanged != null)
                customExtensionsCollectionChanged(this, new NotifyCollectionChangedEventArgs(action, changedItem));
        }

        /// <summary>
        /// Example: a processor with input extension pdf and one Any output adds just a pdf
        /// pattern, because mime type and Any inputs and Any outputs are filtered out.
        /// </summary>
        public IEnumerable<DocumentProcessingStepPattern> GetPossibleDocuments()
        {
            IEnumerable<string> allProcessors = Configuration.GetAllProcessors();

            IEnumerable<DocumentProcessingStepPattern> inputs = allProcessors.SelectMany(p =>
                Configuration.GetProcessorInputs(p).Where(pin => pin.DocumentPattern.IsExtension())
                    .Select(pin => new DocumentProcessingStepPattern(pin.DocumentPattern)));
            IEnumerable<DocumentProcessingStepPattern> outputs = allProcessors.SelectMany(p =>
                Configuration.GetProcessorOutputs(p).Where(pin => !pin.DocumentPattern.IsAny())
                    .Select(pin => new DocumentProcessingStepPattern(pin.DocumentPattern)));


            // SpecialDocumentUnknown is always appended, so the result is never empty; Distinct
            // drops duplicates by pattern equality.
            return inputs
                .Concat(outputs)
                .Concat(knownDocumentProcessingStepPattern)
                .Concat(customDocumentProcessingStepPatterns)
                .Concat(new[] { DocumentProcessingStepPattern.SpecialDocumentUnknown })
                .Distinct();
        }

        /// <summary>
        /// Overrides stand in for the source rules or configuration and are cloned too, so the
        /// clone shares neither with the caller. Patterns go back in through the Add methods, so
        /// any the new configuration already produces are dropped; event handlers aren't carried
        /// over.
        /// </summary>
        public IProcessDefinition DeepClone(IProcessRules overrideRules = null, IProcessorsConfiguration overrideConfiguration = null)
        {
            ProcessDefinition clone = new ProcessDefinition(
                (overrideRules ?? processRules).DeepClone(),
                (overrideConfiguration ?? processorsConfiguration).DeepClone()
                );
            foreach (DocumentProcessingStepPattern document in customDocumentProcessingStepPatterns)
            {
                clone.AddCustomDocumentProcessingStepPattern(document);
            }
            foreach (DocumentProcessingStepPattern document in knownDocumentProcessingStepPattern)
            {
                clone.AddKnownDocumentProcessingStepPattern(document);
            }
            return clone;
        }
    }
}
