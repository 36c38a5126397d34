/*
 * Removes or sets system metadata properties on a document's common metadata according to matter
 * settings. Each method first requires, through Guard, that the document metadata, the matter
 * settings and the Common section are not null. Inherited properties are removed by their
 * IsInherited flag. The source path property is removed by the field name given in the matter
 * settings, and extra system properties by each value of the matter's MetadataExtraProperties map.
 * SetSourcePathProperty writes the source path under that same field name.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing
{
  /// <summary>System metadata updater class.</summary>
  public class SystemMetadataUpdater : ISystemMetadataUpdater
  {
    /// <inheritdoc cref="ISystemMetadataUpdater"/>
    public void RemoveInheritedMetadata([NotNull] DocumentMetaData documentMetaData, [NotNull] MatterSettingsDto matterSettings)
    {
      Guard.NotNull(documentMetaData, nameof(documentMetaData));
      Guard.NotNull(matterSettings, nameof(matterSettings));
      Guard.Assert(documentMetaData.Common != null, "documentMetaData.Common is null");

      // Only metadata of Version1 or later is accepted; older metadata throws before anything is
      // removed.
      if (documentMetaData.Version < MetaDataVersion.Version1)
      {
        throw new NotSupportedException($"Document metadata has version lower than {MetaDataVersion.Version1}");
      }

      // The matches are copied with ToList before removal, so RemoveProperty does not alter the
      // sequence being iterated.
      foreach (var property in documentMetaData.Common.Properties.Where(p => p.IsInherited).ToList())
      {
        documentMetaData.Common.RemoveProperty(property.Name);
      }
    }

    /// <inheritdoc cref="ISystemMetadataUpdater"/>
    public void RemoveSourcePathProperty([NotNull] DocumentMetaData documentMetaData, [NotNull] MatterSettingsDto matterSettings)
    {
      Guard.NotNull(documentMetaData, nameof(documentMetaData));
      Guard.NotNull(matterSettings, nameof(matterSettings));
      Guard.Assert(documentMetaData.Common != null, "documentMetaData.Common is null");

      documentMetaData.Common.RemoveProperty(matterSettings.SourcePathField);
    }

    /// <inheritdoc cref="ISystemMetadataUpdater"/>
    public void RemoveExtraSystemMetadata([NotNull] DocumentMetaData documentMetaData, [NotNull] MatterSettingsDto matterSettings)
    {
      Guard.NotNull(documentMetaData, nameof(documentMetaData));
      Guard.NotNull(matterSettings, nameof(matterSettings));
      Guard.Assert(documentMetaData.Common != null, "documentMetaData.Common is null");

      // The dictionary's values, not its keys, are the property names removed.
      foreach (var metadataProperty in matterSettings.MetadataExtraProperties.Values)
      {
        documentMetaData.Common.RemoveProperty(metadataProperty);
      }
    }

    /// <inheritdoc cref="ISystemMetadataUpdater"/>
    public void SetSourcePathProperty(DocumentMetaData documentMetaData, string sourcePathValue, MatterSettingsDto matterSettings)
    {
      Guard.NotNull(documentMetaData, nameof(documentMetaData));
      Guard.NotNull(matterSettings, nameof(matterSettings));
      Guard.Assert(documentMetaData.Common != null, "documentMetaData.Common is null");

      documentMetaData.Common[matterSettings.SourcePathField] = sourcePathValue;
    }
  }
}
