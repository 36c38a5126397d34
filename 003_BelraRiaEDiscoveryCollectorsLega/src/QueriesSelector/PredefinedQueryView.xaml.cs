/*
 * Code-behind for the predefined query view, which only loads its XAML-defined content and has no
 * logic of its own.
 */
using System.Windows.Controls;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    /// <summary>
    /// Interaction logic for PredefinedQueryView.xaml
    /// </summary>
    public partial class PredefinedQueryView : UserControl
    {
        #region constructors

        public PredefinedQueryView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
