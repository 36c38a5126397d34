/*
 * Code-behind for the query selection dialog. Whenever DataContext changes, it moves its
 * CloseRequested subscription from the old view model to the new one, and on that event it sets
 * the hosting DialogWindow's DialogResult and closes it. On load it focuses the filter box. The
 * first time the grid has a selected item, it scrolls that item into view once. A row double-click
 * runs the view model's SelectCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    /// <summary>
    /// Interaction logic for QuerySelectorDialogView.xaml
    /// </summary>
    public partial class QuerySelectorDialogView : UserControl
    {
        #region data members

        /// <summary>
        /// Becomes true once the first selection has been scrolled into view. Later selection
        /// changes then do nothing here.
        /// </summary>
        private bool isInitialFocusSet;

        #endregion

        #region constructors

        public QuerySelectorDialogView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            DataContextChanged += OnDataContextChanged;
        }

        #endregion

        #region properties

        /// <summary>
        /// A DataContext of another type makes this cast throw.
        /// </summary>
        public QuerySelectorDialogViewModel ViewModel => (QuerySelectorDialogViewModel)DataContext;

        #endregion

        #region event handlers

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var old = (QuerySelectorDialogViewModel)e.OldValue;
            var dataContext = (QuerySelectorDialogViewModel)e.NewValue;

            // Unsubscribing the old view model keeps a replaced view model from closing this
            // dialog.
            if (old != null)
            {
                old.CloseRequested -= OnCloseRequested;
            }

            if (dataContext != null)
            {
                dataContext.CloseRequested += OnCloseRequested;
            }
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            FilterTextBox.Focus();
        }

        private void OnCloseRequested(object sender, bool result)
        {
            // Parent must be a DialogWindow, or the cast throws.
            var parent = (DialogWindow)Parent;
            parent.DialogResult = result;
            parent.Close();
        }

        private void OnDataGridSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (isInitialFocusSet)
                return;

            var grid = (DataGrid)sender;
            // Deferred through the dispatcher so that the selection change finishes first.
            // UpdateLayout lets ScrollIntoView find the row. A null selection leaves the flag
            // unset, so a later selection still scrolls.
            grid.Dispatcher.InvokeAsync(
                () =>
                    {
                        if (grid.SelectedItem != null)
                        {
                            grid.UpdateLayout();
                            grid.ScrollIntoView(grid.SelectedItem);
                            isInitialFocusSet = true;
                        }
                    });
        }

        private void OnRowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The command runs with a null parameter, whichever row was double-clicked.
            ViewModel.SelectCommand.Execute(null);
        }

        #endregion
    }
}
