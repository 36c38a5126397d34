/*
 * Returns a processing instruction for produced output, chosen from producer type and name, output
 * pin, MIME type and extension.
 */
using BelraRia.EDiscovery.Common.Contracts.Processing;

namespace BelraRia.EDiscovery.Common.Processing
{
    public interface IProcessingAdviser
    {
        ProcessingInstruction GetProcessingInstruction(DocumentProducerType producerType,
            string documentProducer,
            string outputPinName,
            string mimeType,
            string extension);
    }
}
