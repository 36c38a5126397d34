using System.Collections.Generic;
using System.ServiceModel;
using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Contracts.Review.Services
{
    /// <summary>
    /// Processing facade.
    /// </summary>
    [ServiceContract]
    public interface IProcessingFacade: IMatterManagment, IDataImport
    {
        /// <summary>
        /// Get document count from import document table (for import monitoring until done).
        /// </summary>
        /// <param name="processingMatterId">Matter id.</param>
        /// <returns>Document count.</returns>
        [OperationContract]
        int GetImportTableDocumentsCount(long processingMatterId);

        /// <summary>
        /// Initiate index sync via streaming.
        /// </summary>
        /// <param name="matterId">Processing matter id.</param>
        /// <returns>Info object that serves as input from Belraria.Job to let the associated processing service migrate
        /// its data to this facade.</returns>
        [OperationContract]
        IndexMigrationInfoDto StartIndexSyncForMatter(long matterId);

        /// <summary>
        /// Cancels index sync for the given matter.
        /// </summary>
        /// <param name="matterId">Processing matter id.</param>
        [OperationContract]
        void StopIndexSyncForMatter(long matterId);

        /// <summary>
        /// Get matter fields from ELK.
        /// </summary>
        /// <param name="matterId">Processing matter id.</param>
        [OperationContract]
        IEnumerable<FieldInfoDto> GetMatterFields(long matterId);
    }
}
