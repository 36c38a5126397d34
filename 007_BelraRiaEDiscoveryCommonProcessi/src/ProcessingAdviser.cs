/*
 * Decides, for an incoming document, which processors run and whether it is indexed or deleted,
 * and checks that processing can't loop. The constructor snapshots the definition's deleted,
 * indexed and possible patterns and a pattern-to-processor lookup, so later changes to the
 * definition are not seen. GetProcessingInstruction tries four pattern levels, most specific
 * first, and takes everything from the first level with a match. Validate walks from producer-less
 * documents through processor outputs, feeding each step back into GetProcessingInstruction and
 * using parent-linked nodes to spot repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class ProcessingAdviser : IProcessingAdviser
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof (ProcessingAdviser));

        private readonly IProcessDefinition processDefinition;
        private readonly HashSet<DocumentProcessingStepPattern> allDeletingDocumentsPatterns;
        /// <summary>
        /// A lookup returns an empty sequence for a missing key, so a matched pattern with no
        /// processing rule adds no processors; repeated rules stay repeated.
        /// </summary>
        private readonly ILookup<DocumentProcessingStepPattern, string> documentsProcessors;
        private readonly HashSet<DocumentProcessingStepPattern> allPossibleDocuments;
        private readonly HashSet<DocumentProcessingStepPattern> allIndexingDocumentPatterns;

        public ProcessingAdviser(IProcessDefinition processDefinition)
        {
            this.processDefinition = processDefinition;
            allDeletingDocumentsPatterns = new HashSet<DocumentProcessingStepPattern>(this.processDefinition.Rules.GetAllDeletedDocuments());
            allIndexingDocumentPatterns = new HashSet<DocumentProcessingStepPattern>(processDefinition.Rules.GetAllIndexedDocuments());
            documentsProcessors = processDefinition.Rules.GetAllProcessingRules()
                .ToLookup(p => p.Document, p => p.ProcessorId);
            allPossibleDocuments = new HashSet<DocumentProcessingStepPattern>(processDefinition.GetPossibleDocuments());
        }

        /// <summary>
        /// Levels: mime type and extension tied to this producer and pin; Any tied to them; mime
        /// type and extension alone; the unknown pattern. Hits within one level are combined.
        /// </summary>
        public ProcessingInstruction GetProcessingInstruction(DocumentProducerType producerType, string documentProducer, string outputPinName, string mimeType, string extension)
        {
            string info = string.Format("In: producerType = {0}, documentProducer = {1}, outputPinName = {2}, mimeType = {3}, extension = {4}", producerType, documentProducer, outputPinName, mimeType, extension);

            if (producerType == DocumentProducerType.Processor && !IsOutputPinWithTypeAny(documentProducer, outputPinName))
            {
                // If a processor didn't create a document, but only changed the category of it 
                // Only in this case we can ask for processing or indexing instructions based on it
                extension = null;
            }

            // Example: processor X on typed pin out emits text/plain with extension txt; the
            // extension is cleared, giving levels [text/plain from X/out], [Any from X/out],
            // [text/plain], [unknown]. If only plain text/plain is possible, its processors and
            // indexed flag decide.
            List<List<DocumentProcessingStepPattern>> patternsToBeSearched = new List<List<DocumentProcessingStepPattern>>();
            List<DocumentProcessingStepPattern> processingDocumentPatterns = new List<DocumentProcessingStepPattern>();
            // With neither mime type nor extension, this level and the third stay empty and are
            // passed over.
            if (mimeType != null)
                processingDocumentPatterns.Add(new DocumentProcessingStepPattern(DocumentPattern.MimeType(mimeType), documentProducer, outputPinName));
            if (extension != null)
                processingDocumentPatterns.Add(new DocumentProcessingStepPattern(DocumentPattern.Extension(extension), documentProducer, outputPinName));

            patternsToBeSearched.Add(processingDocumentPatterns);
            patternsToBeSearched.Add(new List<DocumentProcessingStepPattern>(){
                            new DocumentProcessingStepPattern(DocumentPattern.Any, documentProducer, outputPinName)
            });


            List<DocumentProcessingStepPattern> documentTypePatterns = new List<DocumentProcessingStepPattern>();
            if (mimeType != null)
                documentTypePatterns.Add(new DocumentProcessingStepPattern(DocumentPattern.MimeType(mimeType)));
            if (extension != null)
                documentTypePatterns.Add(new DocumentProcessingStepPattern(DocumentPattern.Extension(extension)));


            patternsToBeSearched.Add(documentTypePatterns);
            patternsToBeSearched.Add(new List<DocumentProcessingStepPattern>(){
                            DocumentProcessingStepPattern.SpecialDocumentUnknown
            });

            List<string> processorsToInvoke = new List<string>();
            List<bool> isIndexed = new List<bool>();

            // Deletion, like indexing and processors, is taken from the winning level only.
            bool isDeletingNeeded = false;
            // With ProcessDefinition, whose possible documents always include the unknown pattern,
            // the last level always matches, so some level always wins.
            foreach (List<DocumentProcessingStepPattern> relaxLevel in patternsToBeSearched)
            {
                bool found = false;
                foreach (DocumentProcessingStepPattern pattern in relaxLevel)
                {
                    if (allPossibleDocuments.Contains(pattern))
                    {
                        // A processor mapped to both the mime type and the extension pattern is
                        // added twice.
                        processorsToInvoke.AddRange(documentsProcessors[pattern]);
                        isIndexed.Add(allIndexingDocumentPatterns.Contains(pattern));
                        isDeletingNeeded |= allDeletingDocumentsPatterns.Contains(pattern);
                        found = true;
                    }
                }

                if (found)
                    break;
            }

            // Only logged; the instruction is still built from every hit.
            if (isIndexed.Count() > 2)
                logger.ErrorFormat("There should be 2 indexing/deletion instructions max(1 mime type, 1 extension). But it was {1}, {0}", info, isIndexed.Count());
            bool isIndexingNeeded = isIndexed.Any(p => p);

            // Indexing takes precedence: any indexed hit clears deletion, even when another hit on
            // the same level is marked for deletion.
            if (isIndexingNeeded & isDeletingNeeded)
                isDeletingNeeded = false;

            return new ProcessingInstruction(isIndexingNeeded, isDeletingNeeded, processorsToInvoke);
        }

        /// <summary>
        /// Single throws InvalidOperationException when no output pin, or more than one, has this
        /// name.
        /// </summary>
        public bool IsOutputPinWithTypeAny(string processorId, string outputPinName)
        {
            return processDefinition.Configuration.GetProcessorOutputs(processorId).Single(pin => pin.Name == outputPinName).DocumentPattern.IsAny();
        }

        /// <summary>
        /// Depth-first walk; returns false at the first path that repeats a pattern, true once the
        /// stack empties. No pushed node repeats an ancestor and nodes come from finitely many
        /// processor pins, so every path is bounded and the walk ends.
        /// </summary>
        public bool Validate()
        {
            HashSet<string> allProcessors = new HashSet<string>(processDefinition.Configuration.GetAllProcessors());

            Stack<IParentLinkTreeNode<DocumentProcessingStepPattern>> stack = new Stack<IParentLinkTreeNode<DocumentProcessingStepPattern>>(
                processDefinition.GetPossibleDocuments()
                    .Where(d => d.DocumentProducer == null)
                    .Select(d => new ParentLinkTreeNode<DocumentProcessingStepPattern>(d, null))
                );

            while (stack.Any())
            {
                IParentLinkTreeNode<DocumentProcessingStepPattern> currentNode = stack.Pop();

                string documentProducer = currentNode.Value.DocumentProducer;
                string outputPinName = currentNode.Value.OutputPinName;
                // Rebuilding mime type and extension from the pattern lets the node be asked about
                // as if that document had just arrived; an Any pattern yields neither.
                string mimeType = currentNode.Value.DocumentPattern.IsMimeType() ? currentNode.Value.DocumentPattern.PatternText : null;
                string extension = currentNode.Value.DocumentPattern.IsExtension() ? currentNode.Value.DocumentPattern.PatternText : null;

                // Without a producer the node counts as a collector document, so its extension is
                // kept and no pin lookup happens.
                DocumentProducerType producerType = documentProducer == null ? DocumentProducerType.Collector : DocumentProducerType.Processor;

                ProcessingInstruction instruction = GetProcessingInstruction(producerType, documentProducer, outputPinName, mimeType, extension);
                // Processor ids from rules the configuration doesn't define are skipped.
                foreach (String processorId in instruction.ProcessorsToInvoke.Where(allProcessors.Contains))
                {
                    foreach (var outputPin in processDefinition.Configuration.GetProcessorOutputs(processorId))
                    {
                        // Any outputs are not followed, so documents passed on through such pins
                        // aren't traced further.
                        if (!outputPin.DocumentPattern.IsAny())
                        {
                            IParentLinkTreeNode<DocumentProcessingStepPattern> currentStepNext = new ParentLinkTreeNode<DocumentProcessingStepPattern>(new DocumentProcessingStepPattern(outputPin.DocumentPattern, processorId, outputPin.Name), currentNode);
                            // Checked before pushing, so a cycle is reported instead of growing
                            // the stack forever.
                            if (RepeatsAncestor(currentStepNext))
                            {
                                logger.Warn("Node has same (grand)parent " + currentStepNext.Value);
                                return false;
                            }
                            stack.Push(currentStepNext);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the node with each ancestor up to the root, building a path for the log.
        /// Example: A under B under A gives path A;B, then A;B;A, and returns true.
        /// </summary>
        private bool RepeatsAncestor(IParentLinkTreeNode<DocumentProcessingStepPattern> node)
        {
            string path = node.Value.ToString();
            var parent = node.Parent;
            while (parent != null)
            {
                path = path + ";" + parent.Value;
                if (Equals(parent.Value, node.Value))
                {
                    logger.Warn("Node has same (grand)parent, path " + path);
                    return true;
                }
                parent = parent.Parent;
            }

            return false;
        }
    }
}
