/*
 * Loads and saves index template definitions by name and lists the names of legal review
 * templates.
 */
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Processing.ProcessingTemplate
{
    public interface IIndexTemplatesStorage
    {
        IEnumerable<string> GetLegalReviewTemplates();
        IndexTemplateDefinition LoadIndexTemplate(string templateName);
        void SaveIndexTemplate(string templateName, IndexTemplateDefinition template);
    }
}
