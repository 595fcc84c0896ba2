/*
 * Shows the about dialog: the view model becomes the data context, and the window closes when the
 * view model raises CloseRequested.
 */
using DR60Configurator.ViewModel;
using System.Windows;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            AboutViewModel viewModel = new AboutViewModel();
            viewModel.CloseRequested += (s, e) => Close();
            DataContext = viewModel;
        }
    }
}
