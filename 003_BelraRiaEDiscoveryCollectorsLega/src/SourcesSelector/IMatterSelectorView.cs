namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  public interface IMatterSelectorView
  {
    /// <summary>
    /// Shows the dialog modally; true when a matter was chosen.
    /// </summary>
    bool ShowMatterSelectorDialog(MatterSelectorDialogViewModel viewModel);
  }
}
