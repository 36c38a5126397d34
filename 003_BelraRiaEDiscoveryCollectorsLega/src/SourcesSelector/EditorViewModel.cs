/*
 * Turns the editor's XML setting value into a list of endpoint view models, and turns their matter
 * selections back into XML. Setting Value or Settings parses the XML and rebuilds Endpoints. While
 * the view is loaded, each endpoint's Changed event regenerates the XML into the backing field and
 * raises a Value change without reparsing. Available matters for each endpoint come from
 * Settings.PossibleValues, keyed by endpoint URI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
    public class EditorViewModel : ViewModelBase
    {
    private string value;
    private SettingInfo settings;
    private bool isViewLoaded;

    public EditorViewModel()
    {
      Endpoints = new ObservableCollection<LegalReviewEndpointViewModel>();
      // Any add, remove or clear can change Endpoints.Count, so the single-endpoint properties are
      // re-announced on every collection change.
      Endpoints.CollectionChanged += OnEndpointsCollectionChanged;
    }

    public ObservableCollection<LegalReviewEndpointViewModel> Endpoints { get; private set; }

    public SettingInfo Settings
    {
      get { return settings; }
      set
      {
        settings = value;
        // Rebuilds the endpoints from the current Value so they are recreated against the new
        // settings; with no value yet, nothing is rebuilt.
        UpdateWithData(Value);
      }
    }

    public bool IsSingleEndpoint
    {
      get { return Endpoints.Count == 1; }
    }

    public LegalReviewEndpointViewModel SingleEndpoint
    {
      get { return IsSingleEndpoint ? Endpoints[0] : null; }
    }

    public string Value
    {
      get { return value; }
      set
      {
        // Equal strings, including two nulls, skip the rebuild, so the existing endpoint view
        // models and their selections are kept.
        if (Object.Equals(this.value, value))
        {
          return;
        }

        this.value = value;
        UpdateWithData(value);
      }
    }

    private void UpdateWithData(string data)
    {
      // A null or empty value leaves the current Endpoints untouched rather than clearing them.
      if (! string.IsNullOrEmpty(data))
      {
        var list = LegalReviewSourceList.CreateFromXml(data);
        // Handlers are detached from the old endpoints before clearing, then attached to the new
        // ones only if the view was loaded. This keeps endpoints subscribed only while the view is
        // loaded, even when they are rebuilt mid-session.
        var wasViewLoaded = isViewLoaded;
        OnViewUnloaded();
        Endpoints.Clear();
        foreach (var source in list.Items)
        {
          var endpointViewModel = new LegalReviewEndpointViewModel(source, this);
          Endpoints.Add(endpointViewModel);
        }

        if (wasViewLoaded)
        {
          OnViewLoaded();
        }
      }
    }

    private void OnEndpointMatterSelectionChanged(object sender, EventArgs e)
    {
      // The backing field is set directly instead of through Value, so the parse-and-rebuild in
      // the setter is skipped and the endpoints keep their state; the change notification still
      // lets the host read the new XML.
      value = GetStringValue();
      RaisePropertyChanged("Value");
    }

    private string GetStringValue()
    {
      // Every endpoint is written back, including those with no selected matters, so the XML holds
      // one source per endpoint, in Endpoints order.
      var items = new List<LegalReviewSource>();
      foreach (var endpoint in Endpoints)
      {
        var item = new LegalReviewSource
                     {
                       Uri = endpoint.Uri,
                       Matters = endpoint.GetSelectedMatters(),
                       IsUserSelectable = endpoint.IsUserSelectable
                     };
        items.Add(item);
      }

      var list = new LegalReviewSourceList {Items = items};
      return LegalReviewSourceList.ToXml(list);
    }

    public bool Validate()
    {
      return true;
    }

    public List<MatterSelectorItem> GetAvailableMatters(string endpointUri)
    {
      // Each PossibleValues entry whose Key equals the endpoint URI holds one serialized matter,
      // so an endpoint with no entries gets an empty list; Settings must already be set, since it
      // is dereferenced here.
      return Settings.PossibleValues
        .Where(x => x.Key == endpointUri)
        .Select(x => MatterSelectorItem.Deserialize(x.Value))
        .ToList();
    }

    /// <summary>
    /// Endpoint Changed handlers exist only while the view is loaded; endpoints rebuilt while it is
    /// loaded are subscribed again by UpdateWithData.
    /// </summary>
    public void OnViewLoaded()
    {
      isViewLoaded = true;
      foreach (var endpoint in Endpoints)
      {
        endpoint.Changed += OnEndpointMatterSelectionChanged;
      }
    }

    public void OnViewUnloaded()
    {
      isViewLoaded = false;
      foreach (var endpoint in Endpoints)
      {
        endpoint.Changed -= OnEndpointMatterSelectionChanged;
      }
    }

    private void OnEndpointsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      RaisePropertyChanged("SingleEndpoint");
      RaisePropertyChanged("IsSingleEndpoint");
    }
  }
}
