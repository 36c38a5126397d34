/*
 * Classifies editor identifiers as groups or editors, and splits free-text entry lists on
 * newlines, semicolons, commas and pipes into trimmed, non-empty entries.
 */
using System;
using System.Linq;
using JetBrains.Annotations;

namespace BelraRia.EDiscovery.Common.Processing
{
  public static class SettingEditorsHelper
  {
    public static readonly char[] EntriesListSeparators = { '\n', ';', ',', '|' };
    /// <summary>
    /// Only tabs, carriage returns and spaces are trimmed; for a CRLF break the split happens at
    /// the newline, and the leftover carriage return is trimmed here.
    /// </summary>
    public static readonly char[] EntriesListTrimChars = { '\t', '\r', ' ' };

    public static SettingEditorKind GetKind(string editorId)
    {
      // A null or unknown identifier falls through to Editor.
      if ((editorId == SettingEditors.SettingsGroup) || (editorId == SettingEditors.SettingsSubGroup))
      {
        return SettingEditorKind.Group;
      }

      return SettingEditorKind.Editor;
    }

    [CanBeNull]
    public static string[] SplitAndCleanEntriesList([CanBeNull] string list)
    {
      // Returns null for null input. Pieces empty after trimming are dropped, so "a, ,b" yields
      // "a" and "b".
      return
        list?.Split(EntriesListSeparators, StringSplitOptions.RemoveEmptyEntries)
             .Select(e => e.Trim(EntriesListTrimChars))
             .Where(e => e.Length != 0)
             .ToArray();
    }

  }
}
