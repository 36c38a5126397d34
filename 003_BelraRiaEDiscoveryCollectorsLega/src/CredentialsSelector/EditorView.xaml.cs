/*
 * Hosts the credentials editor as a cacheable custom editor exported as "CredentialsSelector" and
 * forwards the editor contract (Settings, Value, Validate, PropertyChanged) to the EditorViewModel
 * it creates as its own DataContext. The view model calls back through ICredentialsSelectorView to
 * open the modal dialog, so the view and the view model hold references to each other.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.PerformersInfo;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector
{
  /// <summary>
  /// Interaction logic for EditorView.xaml
  /// </summary>
  [System.ComponentModel.Composition.Export("CredentialsSelector", typeof(ICustomEditor))]
  public partial class EditorView : UserControl, ICacheableCustomEditor, ICredentialsSelectorView
  {
    public EditorView()
    {
      InitializeComponent();
      // The ViewModel getter casts DataContext, so these members work only while DataContext stays
      // an EditorViewModel.
      ViewModel = new EditorViewModel { View = this };
    }

    public EditorViewModel ViewModel
    {
      get { return (EditorViewModel) DataContext; }
      set { DataContext = value; }
    }

    public SettingInfo Settings
    {
      get { return ViewModel.Settings; }
      set
      {
        // Null settings pass through unchanged; only a setting that requires a value is refused.
        if ((value != null) && value.IsValueRequired)
        {
          throw new System.NotSupportedException(
            "EditorView doesn't support settings with required value yet (see other editors for examples).");
        }

        ViewModel.Settings = value;
      }
    }

    public string Value
    {
      get { return ViewModel.Value; }
      set { ViewModel.Value = value; }
    }

    public bool Validate()
    {
      return ViewModel.Validate();
    }

    /// <summary>
    /// Handlers attach to the view model itself, so they receive its "Value" and "UserText"
    /// notifications.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add { ViewModel.PropertyChanged += value; }
      remove { ViewModel.PropertyChanged -= value; }
    }

    public bool ShowCredentialsSelectorDialog(CredentialsSelectorDialogViewModel viewModel)
    {
      var dialog = new DialogWindow()
      {
        Content = new CredentialsSelectorDialogView {DataContext = viewModel},
        DataContext = viewModel,
        Title = "Select Credentials",
        WindowStartupLocation = WindowStartupLocation.CenterScreen,
      };

      var windowToHost = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive) ?? Application.Current.MainWindow;
      // The owner is set only on a visible host, because WPF refuses an owner window that has not
      // been shown.
      if (windowToHost.IsVisible)
      {
        dialog.Owner = windowToHost;
      }

      // ShowDialog returns a nullable bool, so a dialog closed without a result counts as false.
      return dialog.ShowDialog() == true;
    }
  }
}
