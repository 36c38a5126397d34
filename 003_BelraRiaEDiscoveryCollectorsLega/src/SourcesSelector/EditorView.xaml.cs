/*
 * Hosts the source matter selection editor, exported under "SourceMattersSelector", and delegates
 * settings, value and validation to an EditorViewModel held as DataContext. It relays the
 * control's Loaded and Unloaded events to the view model, which keeps endpoint change handlers
 * attached only while the view is loaded. It also moves keyboard focus to the first ComboBox
 * inside it the first time the control itself receives focus.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.PerformersInfo;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
  /// <summary>
  /// Interaction logic for EditorView.xaml
  /// </summary>
  [System.ComponentModel.Composition.Export("SourceMattersSelector", typeof(ICustomEditor))]
  public partial class EditorView : UserControl, ICacheableCustomEditor
  {
    public EditorView()
    {
      InitializeComponent();
      ViewModel = new EditorViewModel();
      // Loaded and Unloaded can fire repeatedly as the control enters and leaves the visual tree,
      // and each pair attaches and then detaches the endpoint handlers in the view model.
      Loaded += OnLoaded;
      Unloaded += OnUnloaded;
      GotFocus += OnGotFocus;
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

    public event PropertyChangedEventHandler PropertyChanged
    {
      add { ViewModel.PropertyChanged += value; }
      remove { ViewModel.PropertyChanged -= value; }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      ViewModel.OnViewLoaded();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      ViewModel.OnViewUnloaded();
    }

    private void OnGotFocus(object sender, RoutedEventArgs e)
    {
      // GotFocus is a routed event, so focus landing on a child also reaches this handler; only
      // focus on the control itself triggers the redirect.
      if (this == e.Source)
      {
        // Unsubscribing first makes the redirect one-shot, so later focus on the control is left
        // where it lands.
        GotFocus -= OnGotFocus;

        var comboBox = UIUtilities.GetFirstDescendantOfType<ComboBox>(this);
        // If no ComboBox is found the handler is still gone, so no redirect is attempted again.
        if (comboBox != null)
        {
          comboBox.Focus();
        }
      }
    }
  }
}
