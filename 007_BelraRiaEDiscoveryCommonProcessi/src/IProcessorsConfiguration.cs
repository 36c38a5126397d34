using System.Collections.Generic;
using System.Xml.Linq;
using BelraRia.EDiscovery.Processors.Interface;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Processor catalogue, with each processor keyed by its string id. GetAllProcessors also lists
    /// processors that are not queued, so it can return more ids than the processing order uses.
    /// Input and output pins are looked up by that same id.
    /// </summary>
    public interface IProcessorsConfiguration
    {
        /// <summary>
        /// Returns all processors that have been configured. This includes processors that are not added to the processing queue.
        /// </summary>
        /// <returns>List of processorIds.</returns>
        IEnumerable<string> GetAllProcessors();

        /// <summary>
        /// Returns processors that this document can use.
        /// </summary>
        /// <param name="documentPattern"></param>
        /// <returns></returns>
        IEnumerable<string> GetApplicableProcessors(DocumentProcessingStepPattern documentPattern);

        /// <summary>
        /// Returns processors defined inputs.
        /// </summary>
        /// <param name="processorId"></param>
        /// <returns></returns>
        IEnumerable<IInputPin> GetProcessorInputs(string processorId);

        /// <summary>
        /// Returns processors defined outputs.
        /// </summary>
        /// <param name="processorId"></param>
        /// <returns></returns>
        IEnumerable<IOutputPin> GetProcessorOutputs(string processorId);

        /// <summary>
        /// Creates a new IProcessorsConfiguration object that is a deep copy of this.
        /// </summary>
        /// <returns>Copy of this object.</returns>
        IProcessorsConfiguration DeepClone();

        /// <summary>
        /// Serialize this class to XML.
        /// </summary>
        /// <returns></returns>
        XElement ToXml();
    }
}
