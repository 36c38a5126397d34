/*
 * Names application functions under security control, from viewing global settings or tabs to
 * remote network browsing.
 */
using BelraRia.EDiscovery.Common.Processing.JobComparing;

namespace BelraRia.EDiscovery.Common.Processing.Security
{
    public enum Functionality
    {
        ViewGlobalSettings,
        ViewSecurityTab,
        ViewReportTab,
        ViewTransferLockButton,
        ModifyGlobalSettingsSecurity,
        RemoteNetworkBrowsing
    }
}
