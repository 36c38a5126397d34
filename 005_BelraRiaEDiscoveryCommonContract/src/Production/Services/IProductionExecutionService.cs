using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Common.Contracts.Review;

namespace BelraRia.EDiscovery.Common.Contracts.Production.Services
{
    /// <summary>
    /// Service contract defining the production service interface on the search service
    /// </summary>
    [ServiceContract]
    public interface IProductionExecutionService
    {
        /// <summary>
        /// Returns meta data describing the expected query format for ProductionSettings.Source
        /// </summary>
        /// <returns>Production meta data.</returns>
        [OperationContract]
        ProductionMetadataDto GetProductionMetadata();       

        /// <summary>
        /// Checks whether the given path can be used to store production output
        /// </summary>
        /// <param name="path">Path string</param>
        /// <returns>True if path can be used, False otherwise</returns>
        [OperationContract]
        ValidationResultDto ValidateOutputPath(string path);

        /// <summary>
        /// Start production in production pipeline.
        /// </summary>
        /// <param name="task">Production task definition.</param>
        /// <returns>Status of the newly created task.</returns>
        [OperationContract]
        TaskStatusDto StartProduction(TaskDto task);

        /// <summary>
        /// Restart the production load files stage for the given production.
        /// </summary>
        /// <param name="id">The id of the production.</param>
        /// <param name="productionSettings">New settings for the productions present in the production set.</param>
        /// <param name="createdBy">The initiator of the restart.</param>
        /// <returns>The status of restarted production task.</returns>
        [OperationContract]
        TaskStatusDto RestartProductionLoadFilesStage(Guid id, string productionSettings, string createdBy);

        /// <summary>
         /// Start tasks in test run mode.
         /// </summary>
         /// <param name="task">Tasks definition.</param>
         /// <returns>Task creation status.</returns>
        [OperationContract]
        TaskStatusDto StartTestRun(TaskDto task);

        /// <summary>
        /// Retrieves the task status
        /// </summary>
        /// <param name="id">Id of the task</param>
        /// <returns>Task status</returns>
        [OperationContract]
        TaskStatusDto GetTaskStatusById(Guid id);

        /// <summary>
        /// Retrieves the productions
        /// </summary>
        /// <param name="matterId">Id of the matter</param>
        /// <param name="type">Type of productions to retrieve</param>
        /// <param name="createdBy">Email of the creator of the productions</param>
        /// <returns>Production info list</returns>
        [OperationContract]
        IList<ProductionInfoExtendedDto> GetProductions(long matterId, ProductionTypeDto type, String createdBy);

        /// <summary>
        /// Retrieve additional production task information based on its ID only.
        /// </summary>
        /// <param name="id">Production task id.</param>
        /// <returns>Additional production task information.</returns>
        [OperationContract]
        TaskInfoDto GetTaskInfoById(Guid id);

        /// <summary>
        /// Retrieves the log for the task
        /// </summary>
        /// <param name="id">Id of the task</param>
        /// <returns>Log</returns>
        [OperationContract]
        String GetTaskLogById(Guid id);

        /// <summary>
        /// Suspend execution of the task.
        /// </summary>
        /// <param name="id">Task ID.</param>
        /// <returns>Task suspended signal.</returns>
        [OperationContract]
        Boolean SuspendTaskById(Guid id);

        /// <summary>
        /// Resume execution of the task.
        /// </summary>
        /// <param name="id">Task ID.</param>
        /// <returns>Task resume signal.</returns>
        [OperationContract]
        Boolean ResumeTaskById(Guid id);

        /// <summary>
        /// Abort the task execution.
        /// </summary>
        /// <param name="id">Task ID.</param>
        /// <returns>Task aborted signal.</returns>
        [OperationContract]
        Boolean AbortTaskById(Guid id);

        /// <summary>
        /// Removes the given production.
        /// </summary>
        /// <param name="id">The id of the production that should be removed.</param>
        [OperationContract]
        void RemoveProductionById(Guid id);

        /// <summary>
        /// Removes the given production(s).
        /// </summary>
        /// <param name="ids">The ids of the productions that must be removed.</param>
        [OperationContract]
        void RemoveProductions(List<Guid> ids);

        /// <summary>
        /// Get number of active productions in the matter matterId
        /// </summary>
        /// <param name="matterId">Id of the matter</param>
        /// <returns>Number of active productions in the matter matterId</returns>
        [OperationContract]
        long GetActiveMatterProductionsCount(long matterId);

        /// <summary>
        /// Gets the document location.
        /// </summary>
        /// <param name="matterId">The matter identifier.</param>
        /// <param name="productionId">The production identifier.</param>
        /// <param name="beginBates">The documents beginning Bates number.</param>
        /// <returns>The produced file information.</returns>
        [OperationContract]
        [FaultContract(typeof(DocumentLocationFault))]
        ProducedFile[] GetProductionDocumentLocation(long matterId, Guid productionId, string beginBates);
    }


}
