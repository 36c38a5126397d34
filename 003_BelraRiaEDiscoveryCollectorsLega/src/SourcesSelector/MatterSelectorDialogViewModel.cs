/*
 * Backs the matter picker dialog. It exposes the given matters through a filtered default
 * collection view, tracks the chosen matter, and reports the outcome through CloseRequested: true
 * for a selection, false for a cancel. Each change to FilterText refreshes the view through a
 * zero-delay throttler. It then recomputes two messages, one for an empty source list and one for
 * a filter that matches nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  public class MatterSelectorDialogViewModel : ViewModelBase
  {
    private readonly IEnumerable<MatterViewModel> mattersSource;

    private MatterViewModel selectedMatter;
    private ICollectionView mattersSourceCollectionView;

    private string filterText;
    private readonly Throttler filterThrottler = new Throttler(TimeSpan.Zero);

    private Visibility noMattersFoundVisibility = Visibility.Hidden;
    private Visibility thereAreNoMattersVisibility = Visibility.Hidden;

    public MatterSelectorDialogViewModel(IEnumerable<MatterViewModel> availableMatters)
    {
      mattersSource = availableMatters;
      // At this point no filter is set, so the view is empty only when the source is empty, which
      // leaves NoMattersFound hidden at construction; this call also creates the filtered
      // collection view.
      UpdateListEmptyMessageVisibility();

      SelectCommand = new RelayCommand(Select, CanSelect);
      CloseCommand = new RelayCommand(Close);
    }

    public ICommand SelectCommand { get; private set; }
    public ICommand CloseCommand { get; private set; }

    public event EventHandler<bool> CloseRequested;

    protected virtual void OnCloseRequested(bool result)
    {
      EventHandler<bool> handler = CloseRequested;
      if (handler != null)
      {
        handler(this, result);
      }
    }

    public IEnumerable<MatterViewModel> MattersSource
    {
      get { return mattersSource; }
    }

    public ICollectionView MattersSourceCollectionView
    {
      get
      {
        if (mattersSourceCollectionView == null)
        {
          // GetDefaultView returns the view shared by all bindings to this same collection, so the
          // filter applies wherever that collection is shown; the null check creates and hooks it
          // once per dialog view model.
          mattersSourceCollectionView = CollectionViewSource.GetDefaultView(MattersSource);
          mattersSourceCollectionView.Filter += FilterMatters;
        }

        return mattersSourceCollectionView;
      }
    }

    public string FilterText
    {
      get { return filterText; }
      set
      {
        filterText = value;
        RaisePropertyChanged("FilterText");

        filterThrottler.Execute(()=>
                                  {
                                    MattersSourceCollectionView.Refresh();
                                    UpdateListEmptyMessageVisibility();
                                  });
      }
    }

    private void UpdateListEmptyMessageVisibility()
    {
      ThereAreNoMattersVisibility = MattersSource.Any() ? Visibility.Hidden : Visibility.Visible;
      // Example: with 5 matters and a filter matching none, ThereAreNoMatters stays Hidden and the
      // view is empty, so NoMattersFound becomes Visible; with 0 matters, only ThereAreNoMatters
      // shows.
      NoMattersFoundVisibility = (ThereAreNoMattersVisibility == Visibility.Hidden) && MattersSourceCollectionView.IsEmpty ? Visibility.Visible : Visibility.Hidden;
    }

    public Visibility NoMattersFoundVisibility
    {
      get { return noMattersFoundVisibility; }
      private set
      {
        noMattersFoundVisibility = value;
        RaisePropertyChanged("NoMattersFoundVisibility");
      }
    }

    public Visibility ThereAreNoMattersVisibility
    {
      get { return thereAreNoMattersVisibility; }
      private set
      {
        thereAreNoMattersVisibility = value;
        RaisePropertyChanged("ThereAreNoMattersVisibility");
      }
    }

    private bool FilterMatters(object item)
    {
      MatterViewModel matter = (MatterViewModel)item;

      string filter = FilterText;
      if (! string.IsNullOrEmpty(filter))
      {
        // A matter passes if its name contains the filter ignoring case, or its ID's digits start
        // with the filter. For example, filter "12" keeps ID 1234 and a name "Case 12", but drops
        // ID 312 named "Other".
        if (! matter.Name.ToLower().Contains(filter.ToLower()) && !matter.Id.ToString().StartsWith(filter))
        {
          return false;
        }
      }

      return true;
    }
    
    public MatterViewModel SelectedMatter
    {
      get { return selectedMatter; }
      set
      {
        selectedMatter = value;
        RaisePropertyChanged("SelectedMatter");
      }
    }

    private void Select()
    {
      // Checked again here because Execute can be called directly without consulting CanSelect, as
      // the row double-click does.
      if (SelectedMatter != null)
      {
        OnCloseRequested(true);
      }
    }

    private bool CanSelect()
    {
      return SelectedMatter != null;
    }

    private void Close()
    {
      OnCloseRequested(false);
    }
  }
}
