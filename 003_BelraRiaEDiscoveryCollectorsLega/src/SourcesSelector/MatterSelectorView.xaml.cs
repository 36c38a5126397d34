/*
 * A matter field control that serves as the IMatterSelectorView for its view model. When a
 * MatterSelectorViewModel becomes the DataContext, the control hands itself over as that view
 * model's View, which lets the view model open the picker dialog. The dialog is a modal
 * DialogWindow owned by the active window, or by the main window when none is active.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  /// <summary>
  /// Interaction logic for MatterSelectorView.xaml
  /// </summary>
  public partial class MatterSelectorView : UserControl, IMatterSelectorView
  {
    public MatterSelectorView()
    {
      InitializeComponent();
      DataContextChanged += OnDataContextChanged;
    }

    private MatterSelectorViewModel ViewModel
    {
      get { return (MatterSelectorViewModel) DataContext; }
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var viewModel = (MatterSelectorViewModel) e.NewValue;
      if (viewModel != null)
      {
        // Setting View also completes the view model's ViewReady task, which releases any pending
        // SelectMatterAsync.
        viewModel.View = this;
      }
    }

    public bool ShowMatterSelectorDialog(MatterSelectorDialogViewModel viewModel)
    {
      var dialog = new DialogWindow()
      {
        Content = new MatterSelectorDialogView {DataContext = viewModel},
        DataContext = viewModel,
        Title = "Select Matter",
        WindowStartupLocation = WindowStartupLocation.CenterScreen,
      };

      // SingleOrDefault throws if more than one window reports IsActive, and Application.Current
      // must exist here.
      var windowToHost = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive) ?? Application.Current.MainWindow;
      // A hidden host is not made the Owner, because WPF refuses an owner window that has never
      // been shown.
      if (windowToHost.IsVisible)
      {
        dialog.Owner = windowToHost;
      }

      // ShowDialog yields null or false when the dialog is cancelled, so only an explicit true
      // counts as a selection.
      return dialog.ShowDialog() == true;
    }

    private void OnMatterTextBoxMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Clicking the text box opens the picker only while the field is empty; once a matter is
      // chosen, the click does nothing.
      if (ViewModel.SelectedMatter == null)
      {
        ViewModel.SelectCommand.Execute(null);
      }
    }
  }
}
