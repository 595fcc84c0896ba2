using Components.Base.ViewModel;
using DR60Configurator.ViewModel;
using DR60Configurator.ViewModel.Radius;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AdminToolsWindow.xaml: access control, RADIUS, firmware and licence update.
    /// </summary>
    public partial class AdminToolsWindow : Window
    {
        private AdminToolsWindowViewModel viewModel = new AdminToolsWindowViewModel();

        public AdminToolsWindow()
        {
            InitializeComponent();
            radiusConfig.SetRadiusConnectionService(new RadiusConnectionService());
            DataContext = viewModel;
        }

        /// <summary>
        /// While a tool is edited, the other tools are locked.
        /// </summary>
        private void Tool_EditStarted(object sender, EventArgs e)
        {
            SetOtherTabsEnabled(false);
        }

        private void Tool_EditEnded(object sender, EventArgs e)
        {
            SetOtherTabsEnabled(true);
        }

        private void SetOtherTabsEnabled(bool enabled)
        {
            foreach (TabItem item in tabControl_Admin.Items)
            {
                item.IsEnabled = item.IsSelected || enabled;
            }
        }

        /// <summary>
        /// Every tool asks for the authentication of the user it names, modally.
        /// </summary>
        private void Tool_OpenDialogStarted(object sender, ParameterEventArgs e)
        {
            new AuthenticationWindow(e.Parameters.Length > 1 ? (string)e.Parameters[1] : null) { Owner = this }.ShowDialog();
        }

        private void Tool_UpdateStatus(object sender, ParameterEventArgs e)
        {
            viewModel.StatusBarText = (string)e.Parameters[0];
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = viewModel.ClosingWindow();
        }
    }
}
