using System.Windows;
using System.Windows.Controls;
using BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector
{
  /// <summary>
  /// Interaction logic for CredentialsSelectorDialogView.xaml
  /// </summary>
  public partial class CredentialsSelectorDialogView : UserControl
  {
    public CredentialsSelectorDialogView()
    {
      InitializeComponent();
      Loaded += OnLoaded;
      DataContextChanged += OnDataContextChanged;
    }

    public CredentialsSelectorDialogViewModel ViewModel
    {
      get { return (CredentialsSelectorDialogViewModel) DataContext; }
    }

    /// <summary>
    /// Moves the CloseRequested subscription to the new view model and shows its password, which
    /// a PasswordBox cannot bind.
    /// </summary>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var oldViewModel = (CredentialsSelectorDialogViewModel) e.OldValue;
      var newViewModel = (CredentialsSelectorDialogViewModel) e.NewValue;

      if (oldViewModel != null)
      {
        oldViewModel.CloseRequested -= OnCloseRequested;
      }

      if (newViewModel != null)
      {
        newViewModel.CloseRequested += OnCloseRequested;
        PasswordBox.Password = newViewModel.Password ?? string.Empty;
      }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      DomainTextBox.Focus();
    }

    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
      if (ViewModel != null)
      {
        ViewModel.Password = PasswordBox.Password;
      }
    }

    /// <summary>
    /// Assumes the direct parent is the DialogWindow hosting this view.
    /// </summary>
    private void OnCloseRequested(object sender, bool result)
    {
      DialogWindow parentWindow = (DialogWindow) Parent;
      parentWindow.DialogResult = result;
      parentWindow.Close();
    }
  }
}
