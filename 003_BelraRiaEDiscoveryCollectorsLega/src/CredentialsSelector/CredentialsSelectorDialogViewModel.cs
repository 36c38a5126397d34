using System;
using System.Windows.Input;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector
{
  /// <summary>
  /// Encapsulates logic for credentials selection dialog.
  /// </summary>
  public class CredentialsSelectorDialogViewModel : ViewModelBase
  {
    private string domain;
    private string username;
    private string password;

    /// <summary>
    /// The domain where the user belongs to.
    /// </summary>
    public string Domain
    {
      get
      {
        return domain;
      }
      set
      {
        // object.Equals compares string content and handles null on either side, so setting the
        // same value, or null over null, raises no PropertyChanged and cannot loop a two-way
        // binding.
        if (object.Equals(domain, value))
        {
          return;
        }

        domain = value;
        RaisePropertyChanged(nameof(Domain));
      }
    }

    /// <summary>
    /// User's name.
    /// </summary>
    public string UserName
    {
      get
      {
        return username;
      }
      set
      {
        if (object.Equals(username, value))
        {
          return;
        }

        username = value;
        RaisePropertyChanged(nameof(UserName));
      }
    }

    /// <summary>
    /// User's password.
    /// </summary>
    public string Password
    {
      get
      {
        return password;
      }
      set
      {
        if (object.Equals(password, value))
        {
          return;
        }

        // Stored as a plain string like the other fields; any raise below exposes the value to
        // every PropertyChanged listener.
        password = value;
        RaisePropertyChanged(nameof(Password));
      }
    }

    /// <summary>
    /// Initializes an instance of <see cref="CredentialsSelectorDialogViewModel"/>.
    /// </summary>
    public CredentialsSelectorDialogViewModel() : base()
    {
      // Both commands are created once here and only replaced from inside this class, so bindings
      // made after construction keep the same instances.
      SelectCommand = new RelayCommand(Select);
      CloseCommand = new RelayCommand(Close);
    }

    /// <summary>
    /// Gets a command that notifies the UI to close with the selected credentials.
    /// </summary>
    public ICommand SelectCommand
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets a command that notifies the UI to close.
    /// </summary>
    public ICommand CloseCommand
    {
      get;
      private set;
    }

    /// <summary>
    /// Notified for when the view needs to be closed.
    /// </summary>
    public event EventHandler<bool> CloseRequested;

    /// <summary>
    /// Executes the event.
    /// </summary>
    /// <param name="result">True when the credentials were selected; otherwise false.</param>
    protected virtual void OnCloseRequested(bool result)
    {
      // The null-conditional call makes a request with no subscriber a no-op, so the dialog stays
      // open unless the view has attached a handler.
      CloseRequested?.Invoke(this, result);
    }

    private void Select()
    {
      this.OnCloseRequested(true);
    }

    private void Close()
    {
      this.OnCloseRequested(false);
    }
  }
}
