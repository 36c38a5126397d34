namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector
{
  public interface ICredentialsSelectorView
  {
    /// <summary>
    /// Shows the dialog modally; true when the credentials were selected.
    /// </summary>
    bool ShowCredentialsSelectorDialog(CredentialsSelectorDialogViewModel viewModel);
  }
}
