/*
 * Code-behind for the matter picker dialog content, which must sit directly inside a DialogWindow.
 * It links the view model's CloseRequested event to that window, setting DialogResult and closing
 * it, and re-links it whenever the DataContext changes. It also focuses the filter box on load,
 * scrolls the preselected row into view once, and runs the select command on a row double-click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector
{
    /// <summary>
    /// Interaction logic for MatterSelectorDialogView.xaml
    /// </summary>
    public partial class MatterSelectorDialogView : UserControl
    {
        private bool isInitialFocusSet;

        public MatterSelectorDialogView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            DataContextChanged += OnDataContextChanged;
        }

        public MatterSelectorDialogViewModel ViewModel
        {
            get { return (MatterSelectorDialogViewModel) DataContext; }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = (MatterSelectorDialogViewModel) e.OldValue;
            var newViewModel = (MatterSelectorDialogViewModel) e.NewValue;

            // Unsubscribing the old view model keeps a replaced view model from closing this
            // window later.
            if (oldViewModel != null)
            {
                oldViewModel.CloseRequested -= OnCloseRequested;
            }

            if (newViewModel != null)
            {
                newViewModel.CloseRequested += OnCloseRequested;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FilterTextBox.Focus();
        }

        private void OnCloseRequested(object sender, bool result)
        {
            // The cast fails if this content is hosted in anything other than a DialogWindow; the
            // result set here becomes the return value of ShowDialog.
            DialogWindow parentWindow = (DialogWindow) Parent;
            parentWindow.DialogResult = result;
            parentWindow.Close();
        }

        private void OnDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInitialFocusSet)
            {
                return;
            }

            var grid = (DataGrid) sender;
            // The scroll is deferred through the dispatcher so it runs after the grid has finished
            // handling the selection, and UpdateLayout ensures rows are laid out before
            // ScrollIntoView.
            grid.Dispatcher.InvokeAsync(() =>
            {
                if (grid.SelectedItem != null)
                {
                    grid.UpdateLayout();
                    grid.ScrollIntoView(grid.SelectedItem);
                    // The flag is set only once an item is actually selected, so selection changes
                    // that leave no item keep retrying until the first real selection is scrolled
                    // to.
                    isInitialFocusSet = true;
                }
            });
        }

        private void OnRowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This uses the same command as the dialog's select action, so the dialog closes only
            // when a matter is selected.
            ViewModel.SelectCommand.Execute(null);
        }
    }
}
