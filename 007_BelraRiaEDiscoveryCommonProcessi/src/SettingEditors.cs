/*
 * Defines the string identifiers for the kinds of setting editor; SettingEditorsHelper.GetKind
 * treats only the two group identifiers as groups and every other value as an editor.
 */
using System.Diagnostics.CodeAnalysis;

namespace BelraRia.EDiscovery.Common.Processing
{
  [SuppressMessage("ReSharper", "InconsistentNaming")]
  public static class SettingEditors
  {
    /// <summary>
    /// These are static readonly rather than const, so referencing assemblies read the values at
    /// run time instead of copying them in at compile time.
    /// </summary>
    public static readonly string NoneItIsConfigSetting = "X";
    public static readonly string FilePathEditor = "UncPath";
    public static readonly string FolderEditor = "UncFolder";
    public static readonly string SingleLineTextEditor = "SingleLineText";
    public static readonly string PasswordEditor = "Password";
    public static readonly string CharPicker = "CharPicker";
    public static readonly string CheckBoxEditor = "CheckBoxEditor";
    public static readonly string ComboBox = "ComboBoxEditor";
    public static readonly string FileDateRangeEditor = "FileDateRangeEditor";
    public static readonly string DateRangeEditor = "DateRangeEditor";
    public static readonly string FileStorageEditor = "FileStorageEditor";
    public static readonly string MultilineTextEditor = "MultilineTextEditor";
    public static readonly string MailboxesEditor = "MailboxesEditor";
    public static readonly string SettingsGroup = "SettingsGroup";
    public static readonly string SettingsSubGroup = "SettingsSubGroup";
  }
}
