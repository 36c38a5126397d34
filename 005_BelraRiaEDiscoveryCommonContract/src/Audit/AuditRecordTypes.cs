namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    /// <summary>
    /// These are all the the audit types that are used to produce
    /// registers that contain namings, for example field registers
    /// or tag only registers as opposed to value only registers.
    /// 
    /// If we add any new audit types that take part in such registers
    /// we should add them to the relevant lists.
    /// </summary>
    public static class AuditRecordTypes
    {
        /// <summary>
        /// Membership is the only rule kept. Delete, Download, Search and MatterDefinitionChange
        /// have friendly names but are absent. Readonly fixes only the array reference, so writing
        /// an element changes it for every reader.
        /// </summary>
        public static readonly AuditRecordType[] DefinitionContextTypes =
        {
            AuditRecordType.CreateMatter,
            AuditRecordType.SetTag,
            AuditRecordType.UnsetTag,
            AuditRecordType.BulkTag,
            AuditRecordType.BulkUntag,
            AuditRecordType.Produce,
            AuditRecordType.MiniProduction,
            AuditRecordType.AutoClassificationRuleChange,
            AuditRecordType.DocumentListExport,
            AuditRecordType.TaggingConfigurationChange,
            AuditRecordType.ChangeTag,
            AuditRecordType.BulkFieldUpdate,
            AuditRecordType.PrincipalRolesChange,
            AuditRecordType.RoleChange,
            AuditRecordType.OperationResult,
            AuditRecordType.AssignDocumentsToBatch,
            AuditRecordType.CreateSampling,
            AuditRecordType.DeleteSampling,
            AuditRecordType.DeduplicationStart,
            AuditRecordType.DeduplicationComplete,
            AuditRecordType.FieldUpdate
        };
    }
}
