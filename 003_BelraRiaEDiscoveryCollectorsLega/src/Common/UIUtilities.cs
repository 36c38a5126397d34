using System.Windows;
using System.Windows.Media;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common
{
  public static class UIUtilities
  {
    /// <summary>
    /// The first element of type T below the given one in the visual tree, depth first, or null.
    /// </summary>
    public static T GetFirstDescendantOfType<T>(DependencyObject parent) where T : DependencyObject
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
      {
        var child = VisualTreeHelper.GetChild(parent, i);
        var result = child as T ?? GetFirstDescendantOfType<T>(child);
        if (result != null)
        {
          return result;
        }
      }

      return null;
    }
  }
}
