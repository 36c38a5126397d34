/*
 * Holds one performer configuration's name, priority text and metadata-only flag, as read from the
 * XML configuration file.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
  public struct PerformerConfigurationInfo
  {
    public string ConfigurationName { get; set; }

    public string Priority { get; set; }

    public bool OnlyMetaData { get; set; }
  }
}
