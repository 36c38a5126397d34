using System.Linq.Expressions;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
    /// <summary>
    /// A single filter condition tested against both document info and metadata, since its value
    /// may come from either.
    /// </summary>
    public interface IDocumentFilterCondition
    {
        /// <summary>
        /// Checks whether the passed document matches this condition.
        /// </summary>
        /// <param name="documentInfo"></param>
        /// <param name="metadata"></param>
        /// <returns><see langword="true"/> if passed document matches, and <see langword="false"/> otherwise.</returns>
        bool IsMatch(IDocumentInfo documentInfo, DocumentMetaData metadata);
    }
}
