/*
 * Hosts a settings editor, exported through MEF under the contract name "QueriesSelector" as an
 * ICustomEditor, that is a thin shell over its view model. The view model is created in the
 * constructor and stored as the DataContext. Every property, validation call and event here
 * forwards to it, so the XAML bindings and the host work against the same object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.PerformersInfo;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
  /// <summary>
  /// Interaction logic for EditorView.xaml
  /// </summary>
  [System.ComponentModel.Composition.Export("QueriesSelector", typeof(ICustomEditor))]
  public partial class EditorView : UserControl, ICacheableCustomEditor, ICanRequestUpdateSettings
  {
    public EditorView()
    {
      InitializeComponent();
      // ViewModel is read back from DataContext, so replacing DataContext elsewhere changes which
      // object these members forward to, and a value that is not an EditorViewModel makes the cast
      // fail.
      ViewModel = new EditorViewModel();
    }

    /// <summary>
    /// Handlers are attached to the view model itself, so a handler added before the DataContext is
    /// replaced stays on the old view model.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add { ViewModel.PropertyChanged += value; }
      remove { ViewModel.PropertyChanged -= value; }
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
        // Null passes this check and is forwarded as is; only settings that demand a value are
        // refused.
        if ((value != null) && value.IsValueRequired)
        {
          throw new NotSupportedException(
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

    public event EventHandler UpdateSettingsRequested
    {
      // The same forwarding rule as PropertyChanged applies: subscribers are bound to whichever
      // view model is current at the time they subscribe.
      add { ViewModel.UpdateSettingsRequested += value;  }
      remove { ViewModel.UpdateSettingsRequested -= value; }
    }
  }  
}
