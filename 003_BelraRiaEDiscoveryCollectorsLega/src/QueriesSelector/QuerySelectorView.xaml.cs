/*
 * Code-behind for the query selector control. It hands itself to each QuerySelectorViewModel set
 * as its DataContext, and it opens the dialog that edits a QuerySelectorDialogViewModel modally.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    public partial class QuerySelectorView : UserControl, IQuerySelectorView
    {
        public QuerySelectorView() : base()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private QuerySelectorViewModel ViewModel => (QuerySelectorViewModel)DataContext;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newViewModel = (QuerySelectorViewModel)e.NewValue;
            if (newViewModel != null)
            {
                // The view model gets this control as its View, which lets it reach
                // ShowQuerySelectorDialog through IQuerySelectorView.
                newViewModel.View = this;
            }
        }

        public bool ShowQuerySelectorDialog(QuerySelectorDialogViewModel viewModel)
        {
            var dialog = new DialogWindow()
            {
                Content = new QuerySelectorDialogView()
                {
                    DataContext = viewModel
                },
                DataContext = viewModel,
                Title = "Select Query",
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // The owner is the single active window, falling back to the main window. It is
            // assigned only when visible because WPF rejects an Owner that has not been shown.
            var activeWindow = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive) ?? Application.Current.MainWindow;
            if (activeWindow.IsVisible)
            {
                dialog.Owner = activeWindow;
            }

            // ShowDialog blocks until the dialog closes, and a null result counts as false.
            return dialog.ShowDialog().GetValueOrDefault();
        }

        private void OnQueryTextBoxMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click on the text box starts selection only while no query is selected yet.
            if (ViewModel.SelectedQuery == null)
            {
                ViewModel.SelectCommand.Execute(null);
            }
        }
    }
}
