using System.ComponentModel;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common
{
  /// <summary>
  /// Base of the editor view models: raises PropertyChanged for a named property.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
