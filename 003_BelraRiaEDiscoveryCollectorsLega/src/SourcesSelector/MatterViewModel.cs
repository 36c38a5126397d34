/*
 * Wraps one matter item for display in the picker, exposing its ID, its name and a CanSelect flag
 * that can be cleared when other selectors already use the matter. Equality and hash code follow
 * the wrapped item, so two wrappers around equal items compare equal.
 */
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  public class MatterViewModel : ViewModelBase
  {
    private readonly MatterSelectorItem matter;
    private bool canSelect = true;

    public MatterViewModel(MatterSelectorItem matter)
    {
      this.matter = matter;
    }

    public long Id
    {
      get { return matter.MatterId; }
    }

    public string Name
    {
      get { return matter.NatterName; }
    }

    public bool CanSelect
    {
      get { return canSelect; }
      set
      {
        canSelect = value;
        RaisePropertyChanged("CanSelect");
      }
    }

    public override string ToString()
    {
      // For example, a matter named "Alpha" with ID 42 renders as "Alpha (ID: 42)".
      return string.Format("{0} (ID: {1})", Name, Id);
    }

    protected bool Equals(MatterViewModel other)
    {
      return object.Equals(matter, other.matter);
    }

    public override bool Equals(object obj)
    {
      if (obj is null)
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Requires an exact type match, so an instance of a derived class never equals a base
      // instance.
      if (obj.GetType() != GetType())
      {
        return false;
      }

      return Equals((MatterViewModel)obj);
    }

    public override int GetHashCode()
    {
      // A null wrapped item hashes to 0, which is consistent with Equals treating two null items
      // as equal.
      return (matter != null) ? matter.GetHashCode() : 0;
    }
  }
}
