// Stand-in for the platform's setting editor interfaces (Processors.Interface.PerformersInfo): the
// host finds editors by their exported name and binds one setting to each.
using System;
using System.ComponentModel;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Processors.Interface.PerformersInfo
{
    /// <summary>
    /// Edits the value of one setting; PropertyChanged reports a changed Value.
    /// </summary>
    public interface ICustomEditor : INotifyPropertyChanged
    {
        SettingInfo Settings { get; set; }
        string Value { get; set; }
        bool Validate();
    }

    /// <summary>
    /// An editor the host may keep and reuse for other settings.
    /// </summary>
    public interface ICacheableCustomEditor : ICustomEditor
    {
    }

    /// <summary>
    /// An editor that asks the host to call UpdateSettings again (to refresh possible values).
    /// </summary>
    public interface ICanRequestUpdateSettings
    {
        event EventHandler UpdateSettingsRequested;
    }
}
