/*
 * Hosts the main configuration editor. The view model opens, reads and sends configurations and
 * raises events, which this window turns into tab reloads, dialogs and closing. All seven tab
 * controls get this window as owner. A reload clears them all and reloads only the selected one;
 * the others load when they are selected. On Loaded, the constructor's isNew and fileName choose
 * between a default configuration, a file and the configuration received from the device. While a
 * tab is being edited, the menu and the other tabs are locked. When the window closes, an open
 * StartWindow takes back the main-window role.
 */
using Components.Base.ViewModel;
using Components.ConfigurationHistory.View;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, System.Windows.Forms.IWin32Window
    {
        private MainWindowViewModel viewModel;
        private string fileName;
        private bool isNew;

        /// <summary>
        /// The native handle lets this window own Windows Forms dialogs through IWin32Window.
        /// </summary>
        public IntPtr Handle { get { return new WindowInteropHelper(this).Handle; } }

        /// <summary>
        /// A new array is built on each read, always in the same order of the seven tab fields.
        /// </summary>
        private AbstractTabControlUserControl[] Tabs
        {
            get { return new AbstractTabControlUserControl[] { tabGeneral, tabAnalog, tabBinary, tabCommunication, tabSynchronization, tabRecording, tabTriggering }; }
        }

        private AbstractTabControlUserControl SelectedTab
        {
            // The cast needs an item to be selected and every main tab to hold an
            // AbstractTabControlUserControl.
            get { return (AbstractTabControlUserControl)((TabItem)tabControl_Main.SelectedItem).Content; }
        }

        /// <summary>
        /// Opens fileName, or with an empty name a new configuration (isNew) or the one received from the device.
        /// </summary>
        public MainWindow(string fileName, bool isNew)
        {
            this.fileName = fileName;
            this.isNew = isNew;
            InitializeComponent();

            viewModel = new MainWindowViewModel();
            viewModel.OnOpenFile += (s, e) => ReloadTabs();
            viewModel.OnDatasetUpdated += (s, e) => ReloadTabs();
            viewModel.OnIdentificationUpdated += (s, e) => tabGeneral.ReloadIdentification();
            viewModel.OnConfigurationHistoryManager += OnConfigurationHistoryManager;
            viewModel.CloseRequested += (s, e) => Close();
            viewModel.OpenDialogRequested += OnOpenDialogRequested;
            DataContext = viewModel;

            foreach (AbstractTabControlUserControl tab in Tabs)
            {
                tab.Owner = this;
            }
            // Makes this the application's main window; Window_Closed hands the role back.
            Application.Current.MainWindow = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // isNew takes precedence over fileName; without isNew, an empty name reads the
            // configuration instead of opening a file.
            if (isNew)
            {
                viewModel.OpenDefaultConfiguration();
            }
            else if (fileName != string.Empty)
            {
                viewModel.Open(fileName);
            }
            else
            {
                viewModel.ReadConfiguration();
            }
        }

        private void ReloadTabs()
        {
            foreach (AbstractTabControlUserControl tab in Tabs)
            {
                // Every tab drops its loaded content, so no tab keeps data from the previous
                // configuration.
                tab.Clear();
            }
            // The Analog tab is enabled per configuration before the selected tab reloads.
            tabItem_Analog.IsEnabled = viewModel.TabAnalogEnabled;
            SelectedTab.SelectDefaultTab();
        }

        private void tabControl_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections inside the tabs bubble up here too; no tab loads without a configuration.
            if (e.OriginalSource != tabControl_Main || Parameters.ActiveConfiguration == null)
            {
                return;
            }
            // Marking the event handled stops it from bubbling further.
            e.Handled = true;
            SelectedTab.SelectDefaultTab();
        }

        /// <summary>
        /// While a tab is edited, the menu and the other tabs are locked.
        /// </summary>
        private void Tab_MainWindowEditChanged(object sender, ParameterEventArgs e)
        {
            bool enabled = (bool)e.Parameters[0];
            viewModel.EnableMenu = enabled;
            foreach (TabItem item in tabControl_Main.Items)
            {
                // The selected tab always stays enabled. The others follow enabled, and Analog
                // also needs TabAnalogEnabled; for example, enabled false leaves only the selected
                // tab usable.
                item.IsEnabled = item.IsSelected || (enabled && (item != tabItem_Analog || viewModel.TabAnalogEnabled));
            }
        }

        private void OnConfigurationHistoryManager(object sender, EventArgs e)
        {
            ConfigurationHistoryWindow window = new ConfigurationHistoryWindow() { Owner = this };
            // Sending starts only when the history window returns true, and it passes on that
            // window's log message.
            if (window.ShowDialog() == true)
            {
                viewModel.StartSendConfiguration(window.LogMessage);
            }
        }

        /// <summary>
        /// Modal, so the user and password are set when the view model reads them.
        /// </summary>
        private void OnOpenDialogRequested(object sender, ParameterEventArgs e)
        {
            // Parameters[0] is the WindowType; an optional Parameters[1] is handed to the
            // authentication window.
            if ((WindowType)e.Parameters[0] == WindowType.UserAuthentication)
            {
                new AuthenticationWindow(e.Parameters.Length > 1 ? (string)e.Parameters[1] : null) { Owner = this }.ShowDialog();
            }
        }

        private void menuItem_Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A null result from ClosingWindow cancels the close; any other result lets the window
            // close.
            e.Cancel = viewModel.ClosingWindow() == null;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The first open StartWindow, or null when none is open, becomes the main window.
            Application.Current.MainWindow = Application.Current.Windows.OfType<StartWindow>().FirstOrDefault();
        }
    }
}
