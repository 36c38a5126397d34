namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  /// <summary>
  /// What a matter selector needs from the endpoint holding it.
  /// </summary>
  public interface IMatterSelectorContext
  {
    void RemoveItem(MatterSelectorViewModel item);
  }
}
