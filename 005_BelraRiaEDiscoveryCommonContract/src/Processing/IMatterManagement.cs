using System;
using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// CRUD operations with <see cref="MatterDto"/>.
    /// </summary>
    [ServiceContract]
    public interface IMatterManagement
    {
        /// <summary>
        /// Gets <see cref="MatterVersionDto"/> by id.
        /// </summary>
        /// <param name="matterId">Id of a matter.</param>
        [OperationContract]
        MatterVersionDto GetMatter(long matterId);

        /// <summary>
        /// <para>
        /// Updates settings from the new <see cref="MatterVersionDto"/> in database.
        /// It will fail if matter with the specified Id doesn't exist.
        /// </para>
        /// <see cref="MatterDto"/>.
        /// </summary>
        /// <param name="newMatterVersion"><see cref="MatterVersionDto"/></param>
        [OperationContract]
        MatterVersionDto UpdateMatter(MatterVersionDto newMatterVersion);

        /// <summary>
        /// Gets <see cref="MatterTemplateDto"/>s.
        /// </summary>
        [OperationContract]
        MatterTemplateDto[] GetMatterTemplates();

        /// <summary>
        /// Creates new matter.
        /// </summary>
        /// <param name="createMatterParameters">Parameters to create a matter.</param>
        [OperationContract]
        MatterVersionDto CreateMatter(CreateMatterParametersDto createMatterParameters);

        /// <summary>
        /// Deletes the matter with ID <paramref name="matterId"/>.
        /// </summary>
        /// <param name="matterId">ld of a matter that will be deleted.</param>
        [OperationContract]
        void DeleteMatter(long matterId);

        /// <summary>
        /// Gets date time when the matter with ID <paramref name="matterId"/> have been deleted.
        /// </summary>
        /// <param name="matterId">Matter id to return delete date.</param>
        [OperationContract]
        DateTime? GetMatterDeleteDateTime(long matterId);
    }
}
