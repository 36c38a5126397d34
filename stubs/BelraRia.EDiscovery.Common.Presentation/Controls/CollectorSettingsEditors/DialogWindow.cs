// Stand-in for the platform's WPF controls library (Common.Presentation): the window that hosts a
// settings editor's dialog view as its content.
using System.Windows;

namespace BelraRia.EDiscovery.Common.Presentation.Controls.CollectorSettingsEditors
{
    public class DialogWindow : Window
    {
        public DialogWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
        }
    }
}
