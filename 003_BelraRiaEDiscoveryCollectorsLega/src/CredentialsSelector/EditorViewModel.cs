using System.Windows.Input;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector
{
  /// <summary>
  /// Editor for a user's credentials; Value holds them as the CryptoSerializer token of an
  /// <see cref="LrCollectorSecurityToken"/>, made when the dialog is closed with Select.
  /// </summary>
  public class EditorViewModel : ViewModelBase
  {
    private string value;

    public EditorViewModel()
    {
      SelectCommand = new RelayCommand(SelectCredentials);
    }

    public ICommand SelectCommand { get; private set; }

    public ICredentialsSelectorView View { get; set; }

    public SettingInfo Settings { get; set; }

    public string Value
    {
      get { return value; }
      set
      {
        this.value = value;
        RaisePropertyChanged("UserText");
      }
    }

    /// <summary>
    /// The stored user as "domain\user", or only the user without a domain; empty without a token.
    /// </summary>
    public string UserText
    {
      get
      {
        var token = GetToken();
        if (token == null)
        {
          return string.Empty;
        }

        return string.IsNullOrEmpty(token.Domain) ? token.UserName : token.Domain + "\\" + token.UserName;
      }
    }

    public bool Validate()
    {
      return true;
    }

    /// <summary>
    /// The dialog opens with the stored credentials; Value changes only when it returns true.
    /// </summary>
    private void SelectCredentials()
    {
      var token = GetToken() ?? new LrCollectorSecurityToken();
      var dialog = new CredentialsSelectorDialogViewModel
                     {
                       Domain = token.Domain,
                       UserName = token.UserName,
                       Password = token.Password
                     };

      if (View.ShowCredentialsSelectorDialog(dialog))
      {
        value = CryptoSerializer.Serialize(new LrCollectorSecurityToken
                                             {
                                               UserName = dialog.UserName,
                                               Password = dialog.Password,
                                               Domain = dialog.Domain
                                             });
        RaisePropertyChanged("Value");
        RaisePropertyChanged("UserText");
      }
    }

    private LrCollectorSecurityToken GetToken()
    {
      return string.IsNullOrEmpty(value) ? null : CryptoSerializer.Parse<LrCollectorSecurityToken>(value);
    }
  }
}
