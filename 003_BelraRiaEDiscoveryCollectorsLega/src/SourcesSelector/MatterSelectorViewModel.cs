/*
 * Holds one matter selection together with its candidate matters, which are built lazily from the
 * supplied items and sorted by name. Selection is made through a picker dialog shown by the
 * attached view. SelectMatterAsync waits until a view has been attached before opening that
 * dialog. Deletion is passed on to the context, and UpdateSelectableItems lets callers mark
 * matters chosen elsewhere as not selectable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  public class MatterSelectorViewModel : ViewModelBase
  {
    private readonly System.Lazy<List<MatterSelectorItem>> availableMatters;
    private readonly IMatterSelectorContext context;
    /// <summary>
    /// Lazy, so the matter view models are built once, on first use, and then shared by every
    /// dialog and by UpdateSelectableItems; CanSelect flags set on them carry into the dialog.
    /// </summary>
    private readonly System.Lazy<IEnumerable<MatterViewModel>> mattersSource;

    private MatterViewModel selectedMatter;

    private IMatterSelectorView view;

    private readonly TaskCompletionSource<bool> viewReadyTcs = new TaskCompletionSource<bool>();
    
    public MatterSelectorViewModel(
      System.Lazy<List<MatterSelectorItem>> availableMatters,
      IMatterSelectorContext context)
    {
      this.availableMatters = availableMatters;
      this.context = context;

      SelectCommand = new RelayCommand(() => {
        SelectMatter();
      });

      DeleteCommand = new RelayCommand(DeleteSelf, () => CanDeleteSelf);

      mattersSource = new System.Lazy<IEnumerable<MatterViewModel>>(CreateMattersSource);
    }

    public IMatterSelectorView View
    {
      get { return view; }
      set
      {
        view = value;

        if (view != null)
        {
          // TrySetResult completes the task only once, so a later view, or setting View back to
          // null, leaves ViewReady completed.
          viewReadyTcs.TrySetResult(true);
        }
      }
    }

    public Task ViewReady => viewReadyTcs.Task;  

    public ICommand SelectCommand { get; private set; }
    public ICommand DeleteCommand { get; private set; }

    public IEnumerable<MatterViewModel> MattersSource
    {
      get { return mattersSource.Value; }
    }

    public MatterViewModel SelectedMatter
    {
      get { return selectedMatter; }
      set
      {
        selectedMatter = value;

        RaisePropertyChanged("SelectedMatter");
        // The derived properties have no setters of their own, so their change notifications are
        // raised here.
        RaisePropertyChanged("SelectedMatterText");
        RaisePropertyChanged("SelectedMatterId");
        RaisePropertyChanged("CanDeleteSelf");
      }
    }

    public string SelectedMatterText
    {
      get { return (SelectedMatter != null) ? SelectedMatter.Name : string.Empty; }
    }

    public long SelectedMatterId
    {
      get { return (selectedMatter != null) ? selectedMatter.Id : -1; }
      // An ID that matches no matter clears the selection, and SingleOrDefault throws if two
      // matters share the ID; setting this also forces the lazy matter list to be built.
      set
      {
        //Needed to restore value from deserialized settings
        SelectedMatter = MattersSource.SingleOrDefault(x => x.Id == value);
      }
    }

    private IEnumerable<MatterViewModel> CreateMattersSource()
    {
      List<MatterViewModel> items = new List<MatterViewModel>();
      items.AddRange(availableMatters.Value.OrderBy(x => x.NatterName).Select(x => new MatterViewModel(x)));

      return items;
    }

    private bool SelectMatter()
    {
      // The dialog gets the same shared matter list and starts with the current selection; the
      // result is copied back only when the dialog returns true, so cancelling keeps the old
      // matter.
      var viewModel = new MatterSelectorDialogViewModel(mattersSource.Value);
      viewModel.SelectedMatter = SelectedMatter;

      bool result = View.ShowMatterSelectorDialog(viewModel);
      if (result)
      {
        SelectedMatter = viewModel.SelectedMatter;
      }

      return result;
    }

    public async Task<bool> SelectMatterAsync()
    {
      // Awaiting ViewReady avoids calling through a null View when this runs before the control's
      // DataContext is set.
      await ViewReady;
      return SelectMatter();
    }

    private void DeleteSelf()
    {
      context.RemoveItem(this);
    }

    public bool CanDeleteSelf {
      get {
        return SelectedMatter != null;
      }
    }

    public void UpdateSelectableItems(HashSet<long> otherSelectedMatters)
    {
      foreach (var matter in mattersSource.Value)
      {
        // Matters in the set become unselectable and all others selectable, so each call replaces
        // the previous marking; a matter stays selectable here only if it is absent from the set.
        matter.CanSelect = ! otherSelectedMatters.Contains(matter.Id);
      }
    }
  }
}
