using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;
using BelraRia.EDiscovery.Common.Presentation;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  /// <summary>
  /// One review server of the sources setting: a matter selector per chosen matter, offering the
  /// server's matters from the editor's possible values. Changed is raised when the user changes
  /// the chosen matters.
  /// </summary>
  public class LegalReviewEndpointViewModel : ViewModelBase, IMatterSelectorContext
  {
    private readonly LegalReviewSource source;
    private readonly Lazy<List<MatterSelectorItem>> availableMatters;

    public LegalReviewEndpointViewModel(LegalReviewSource source, EditorViewModel editor)
    {
      this.source = source;
      // Without settings nothing is offered yet; the editor rebuilds its endpoints once settings
      // are assigned.
      availableMatters = new Lazy<List<MatterSelectorItem>>(
        () => (editor.Settings != null) ? editor.GetAvailableMatters(Uri) : new List<MatterSelectorItem>());

      MatterSelectors = new ObservableCollection<MatterSelectorViewModel>();
      foreach (var matterId in source.Matters ?? new List<long>())
      {
        var selector = new MatterSelectorViewModel(availableMatters, this);
        selector.SelectedMatterId = matterId;
        MatterSelectors.Add(selector);
      }

      // At least one empty selector is always shown.
      if (MatterSelectors.Count == 0)
      {
        MatterSelectors.Add(new MatterSelectorViewModel(availableMatters, this));
      }

      foreach (var selector in MatterSelectors)
      {
        selector.PropertyChanged += OnSelectorPropertyChanged;
      }

      UpdateSelectableItems();

      AddMatterCommand = new RelayCommand(AddMatter, () => CanAddMatter);
    }

    public event EventHandler Changed;

    public string Uri
    {
      get { return source.Uri; }
    }

    public bool IsUserSelectable
    {
      get { return source.IsUserSelectable; }
    }

    public ObservableCollection<MatterSelectorViewModel> MatterSelectors { get; private set; }

    public ICommand AddMatterCommand { get; private set; }

    /// <summary>
    /// Another selector can be added only while every selector has a matter.
    /// </summary>
    public bool CanAddMatter
    {
      get { return MatterSelectors.All(x => x.SelectedMatter != null); }
    }

    /// <summary>
    /// A source that is not user-selectable is offered no matters, so it keeps its stored ones.
    /// </summary>
    public List<long> GetSelectedMatters()
    {
      if (!IsUserSelectable)
      {
        return (source.Matters ?? new List<long>()).ToList();
      }

      return MatterSelectors.Where(x => x.SelectedMatter != null).Select(x => x.SelectedMatterId).ToList();
    }

    /// <summary>
    /// The last selector is cleared instead of removed, so one always remains.
    /// </summary>
    public void RemoveItem(MatterSelectorViewModel item)
    {
      if (MatterSelectors.Count > 1)
      {
        item.PropertyChanged -= OnSelectorPropertyChanged;
        MatterSelectors.Remove(item);
        OnSelectionChanged();
      }
      else
      {
        item.SelectedMatter = null;
      }
    }

    private void AddMatter()
    {
      AddMatterAsync().FireAndForget();
    }

    /// <summary>
    /// A selector whose dialog is cancelled is removed again.
    /// </summary>
    private async Task AddMatterAsync()
    {
      var selector = new MatterSelectorViewModel(availableMatters, this);
      selector.PropertyChanged += OnSelectorPropertyChanged;
      MatterSelectors.Add(selector);
      UpdateSelectableItems();
      RaisePropertyChanged("CanAddMatter");

      if (!await selector.SelectMatterAsync())
      {
        RemoveItem(selector);
      }
    }

    private void OnSelectorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SelectedMatter")
      {
        OnSelectionChanged();
      }
    }

    private void OnSelectionChanged()
    {
      UpdateSelectableItems();
      RaisePropertyChanged("CanAddMatter");
      Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Each selector disables the matters chosen in the other selectors.
    /// </summary>
    private void UpdateSelectableItems()
    {
      foreach (var selector in MatterSelectors)
      {
        var otherSelectedMatters = new HashSet<long>(MatterSelectors.Where(x => x != selector && x.SelectedMatter != null).Select(x => x.SelectedMatterId));
        selector.UpdateSelectableItems(otherSelectedMatters);
      }
    }
  }
}
