/*
 * Start screen that launches the configurator's other windows. Setup, about and authentication
 * dialogs open modally with this window as owner. The main configurator and the admin tools open
 * as separate non-modal windows, each limited to one instance by scanning the application's window
 * list. A view model created with the saved culture raises events for language changes and dialog
 * requests, and the handlers save the culture or open the requested window. The view model also
 * decides at close time whether closing is cancelled.
 */
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using IMessageBoxService = Services.IMessageBoxService;
using WpfApp = System.Windows.Application;
using WpfMessageBox = System.Windows.MessageBox;
using WinFormsApp = System.Windows.Forms.Application;
using DR60Configurator.Extra;
using Components.Base.ViewModel;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for StartWindow.xaml
    /// </summary>
    public partial class StartWindow : Window, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Fulfils the WinForms IWin32Window contract so this window can be passed where WinForms
        /// expects an owner; it is set only in the constructor.
        /// </summary>
        public IntPtr Handle { get; private set; }

        private StartWindowViewModel swViewModel;

        public StartWindow()
        {
            InitializeComponent();
            this.Handle = new WindowInteropHelper(this).Handle;

            // The view model starts from the stored culture name, and its language events write a
            // new one back through LanguageChangedEvent.
            swViewModel = new StartWindowViewModel(Settings.AppCulture);
            swViewModel.OpenDialogRequested += OpenDlgEvent;
            swViewModel.OnLanguageChanged += LanguageChangedEvent;
            this.DataContext = swViewModel;
        }

        private void button_Setup_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            (new CommunicationSetupWindow() { Owner = this }).ShowDialog();
        }

        private void button_Open_Click(object sender, RoutedEventArgs e)
        {
            // The single-instance check runs first, so no file dialog appears while a configurator
            // window exists; that window is brought forward instead.
            if (this.ExistsConfiguratorWindow())
            {
                return;
            }
            e.Handled = true;

            string filename = swViewModel.GetService<IMessageBoxService>().OpenFileDialog(".cid", "CID Files |*.cid|All Files|*.*");
            if (filename != string.Empty)
            {
                MainWindow mw = new MainWindow(filename, false);
                mw.Show();
            }
        }

        private void button_Read_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Read opens the main window with no file name, and unlike Open and New it has no file
            // dialog or confirmation step.
            if (!this.ExistsConfiguratorWindow())
            {
                MainWindow mw = new MainWindow(string.Empty, false);
                mw.Show();
            }
        }

        private void button_New_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (this.ExistsConfiguratorWindow())
            {
                return;
            }

            CortecWindow cw = new CortecWindow() { Owner = this };
            bool? answer = cw.ShowDialog();
            // ShowDialog returns null or false when the dialog is closed without accepting; only
            // an explicit true opens the main window, with true as its second argument.
            if (answer.HasValue && (bool)answer)
            {
                MainWindow mw = new MainWindow(string.Empty, true);
                mw.Show();
            }
            e.Handled = true;
        }

        private void button_About_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            (new AboutWindow() { Owner = this }).ShowDialog();
        }

        private void button_Language_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Load context menu to button 
            this.contextMenu_Language.PlacementTarget = this;
            // Opening the menu from code lets a left click on the button show it, with the whole
            // window as its placement target.
            this.contextMenu_Language.IsOpen = true;
        }

        private bool ExistsConfiguratorWindow()
        {
            // After a warning, the first MainWindow found is restored if minimized and then
            // activated, and true tells the caller not to open another one.
            foreach (Window window in WpfApp.Current.Windows)
            {
                if (window is MainWindow)
                {
                    WpfMessageBox.Show(DR60Configurator.Util.Properties.Resources.DR60_Configurator_is_already_running, DR60Configurator.Util.Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                    if (window.WindowState == WindowState.Minimized) window.WindowState = WindowState.Normal;
                    window.Activate(); // activate this window
                    return true;
                }
            }
            return false;
        }

        private void LanguageChangedEvent(object sender, ParameterEventArgs e)
        {
            if (e.Parameters != null)
            {
                // Parameters is expected to be an object array whose first item is the culture
                // name; its string form is saved as the application culture.
                Settings.AppCulture = ((object[])e.Parameters)[0].ToString();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled whenever the view model's EndsApplication returns true.
            e.Cancel = swViewModel.EndsApplication();
        }

        private void OpenDlgEvent(object sender, ParameterEventArgs e)
        {
            if (e.Parameters != null)
            {
                // The first parameter selects the window. An AUTHENTICATION request may carry a
                // user name as its second item, otherwise null is passed, and other window types
                // are ignored.
                switch ((WindowType)((object[])e.Parameters)[0])
                {
                    case WindowType.ADMIN:
                        OpenAdminTools();
                        break;
                    case WindowType.AUTHENTICATION:
                        OpenAuthenticationWindow(((object[])e.Parameters).Length > 1 ? (string)((object[])e.Parameters)[1] : null);
                        break;
                }
            }
        }

        private void OpenAuthenticationWindow(string user)
        {
            new AuthenticationWindow(user) { Owner = this }.ShowDialog();
        }

        private void OpenAdminTools()
        {
            // Same single-instance rule as for the configurator, and a new admin tools window
            // opens without an owner and without blocking this one.
            foreach (Window window in WpfApp.Current.Windows)
            {
                if (window is AdminToolsWindow)
                {
                    WpfMessageBox.Show(DR60Configurator.Util.Properties.Resources.Administrative_Tools_is_already_running, DR60Configurator.Util.Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                    if (window.WindowState == WindowState.Minimized) window.WindowState = WindowState.Normal;
                    window.Activate(); // activate this window
                    return;
                }

            }
            AdminToolsWindow atWindow = new AdminToolsWindow();
            atWindow.Show();
        }
    }
}
