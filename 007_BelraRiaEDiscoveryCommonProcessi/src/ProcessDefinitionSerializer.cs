/*
 * Converts a process definition to and from a ProcessDefinition element holding rules, processor
 * configuration, and the known and custom document step patterns. FromXml builds the definition
 * from the first two and then adds each pattern in document order; ToXml writes the same four
 * children in that order.
 */
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class ProcessDefinitionSerializer : IProcessDefinitionSerializer
    {
        private const string ProcessDefinitionTag = "ProcessDefinition";
        private const string KnownDocumentProcessingStepPatternsTag = "KnownDocuments";
        private const string CustomDocumentProcessingStepPatternsTag = "CustomDocuments";

        /// <summary>
        /// The root must be named ProcessDefinition. A non-null overrideConfiguration is used
        /// instead of the stored configuration, which is then not parsed at all.
        /// </summary>
        public IProcessDefinition FromXml(string xDefinition, IProcessorsConfiguration overrideConfiguration = null)
        {
            var xRoot = XDocument.Parse(xDefinition).Root;
            xRoot.EnsureHasName(ProcessDefinitionTag);

            var definition = new ProcessDefinition(
              ProcessRules.Parse(xRoot.GetElement(ProcessRules.ProcessRulesTag)),
              overrideConfiguration ?? ProcessorsConfiguration.Parse(xRoot.GetElement(ProcessorsConfiguration.ProcessorsConfigurationTag))
            );

            // ToList parses the whole list first, so a pattern that fails to parse stops the load
            // before any pattern of that list is added.
            xRoot.GetElement(KnownDocumentProcessingStepPatternsTag)
              .Elements()
              .Select(DocumentProcessingStepPattern.Parse)
              .ToList()
              .ForEach(kd => definition.AddKnownDocumentProcessingStepPattern(kd));

            xRoot.GetElement(CustomDocumentProcessingStepPatternsTag)
              .Elements()
              .Select(DocumentProcessingStepPattern.Parse)
              .ToList()
              .ForEach(cd => definition.AddCustomDocumentProcessingStepPattern(cd));

            return definition;
        }

        public XElement ToXml(IProcessDefinition definition)
        {
            return new XElement(ProcessDefinitionTag,
              definition.Rules.ToXml(),
              definition.Configuration.ToXml(),
              new XElement(KnownDocumentProcessingStepPatternsTag, definition.KnownDocumentProcessingStepPatterns.Select(mt => mt.ToXml())),
              new XElement(CustomDocumentProcessingStepPatternsTag, definition.CustomDocumentProcessingStepPatterns.Select(ext => ext.ToXml())));
        }
    }
}
