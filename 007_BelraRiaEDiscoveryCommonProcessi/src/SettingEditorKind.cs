/*
 * Tells whether a setting entry is an editor or a group.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
    public enum SettingEditorKind
    {
        Editor,
        Group
    }
}
