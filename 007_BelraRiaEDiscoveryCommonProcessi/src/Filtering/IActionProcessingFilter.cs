using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
    /// <summary>
    /// Splits actions into matching and non-matching lists, judged against the document info, its
    /// metadata and the source performer. Every action given should end up in exactly one of the
    /// two lists.
    /// </summary>
    public interface IActionProcessingFilter
    {
        /// <summary>
        /// Applies filtering on a set <see cref="IActionData"/>, returning two <typeparamref name="TAction"/>: included and excluded.
        /// </summary>
        /// <typeparam name="TAction"></typeparam>
        /// <param name="actions"><see cref="IActionData"/> available for processing.</param>
        /// <param name="sourcePerformer">Performer data.</param>
        /// <param name="documentInfo"></param>
        /// <param name="metaData">Document meta data.</param>
        /// <returns>
        /// <see cref="ActionProcessingFilterOutput{TAction}.NotMatchingDocuments"/> to contains all actions that was not selected
        /// <see cref="ActionProcessingFilterOutput{TAction}.MatchingDocuments"/> to contain all actions that was selected based on a filter.
        /// </returns>
        ActionProcessingFilterOutput<TAction> ApplyFilter<TAction>(System.Collections.Generic.IEnumerable<TAction> actions,
            BelraRia.EDiscovery.Common.Contracts.Processing.PerformerData sourcePerformer, 
            BelraRia.EDiscovery.Common.Contracts.Common.IDocumentInfo documentInfo,
            BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata.DocumentMetaData metaData) where TAction : IActionData;
    }
}
