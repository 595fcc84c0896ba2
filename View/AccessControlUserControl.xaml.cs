/*
 * A WPF user control that creates its view model when it is first loaded, binds it as DataContext,
 * and re-raises the view model's edit, dialog and status events as its own events with itself as
 * sender. Focus requests from the view model name a password field, and the control moves keyboard
 * focus to the matching password box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DR60Configurator.ViewModel;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AccessControlUserControl.xaml
    /// </summary>
    public partial class AccessControlUserControl : UserControl
    {
        /// <summary>
        /// Stays null until Load runs; UserControl_Loaded checks it so that the view model is built
        /// only once, even though Loaded can fire again.
        /// </summary>
        AccessControlViewModel accessControlViewModel;

        public event EventHandler<EventArgs> EditStarted;

        public event EventHandler<EventArgs> EditEnded;

        public event EventHandler<Components.Base.ViewModel.ParameterEventArgs> OpenDialogStarted;

        public event EventHandler<Components.Base.ViewModel.ParameterEventArgs> UpdateStatus;

        public AccessControlUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a new view model and subscribes to it, so a second call would leave the
        /// earlier instance still attached to these handlers.
        /// </summary>
        public void Load()
        {
            accessControlViewModel = new AccessControlViewModel();

            accessControlViewModel.EditStarted += RaiseEditStarted;
            accessControlViewModel.EditEnded += RaiseEditEnded;

            accessControlViewModel.FocusRequested += OnFocusRequested;
            accessControlViewModel.OpenDialogRequested += OpenDlgEvent;
            accessControlViewModel.UpdateStatusRequested += RaiseUpdateStatus;

            DataContext = accessControlViewModel;
        }

        /// <summary>
        ///     Handle load event.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (accessControlViewModel == null)
                {
                    Load();
                }
            }
            catch (Exception ex)
            {
                // Errors from Load are shown in a message box rather than thrown out of the event
                // handler. If the constructor throws, the field stays null and the next Loaded
                // tries again.
                Services.ServiceContainer.Instance.GetService<Services.IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Sends this control as sender with a new EventArgs, so listeners never see the view
        /// model.
        /// </summary>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            if (EditStarted != null)
            {
                EditStarted(this, new EventArgs());
            }
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (EditEnded != null)
            {
                EditEnded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Unlike the edit events, the view model's arguments are forwarded as they are.
        /// </summary>
        private void RaiseUpdateStatus(object sender, Components.Base.ViewModel.ParameterEventArgs e)
        {
            if (UpdateStatus != null)
            {
                UpdateStatus(this, e);
            }
        }

        private void OpenDlgEvent(object sender, Components.Base.ViewModel.ParameterEventArgs e)
        {
            RaiseOpenDialogStarted(e);
        }

        private void RaiseOpenDialogStarted(Components.Base.ViewModel.ParameterEventArgs e)
        {
            if (OpenDialogStarted != null)
            {
                OpenDialogStarted(this, e);
            }
        }

        /// <summary>
        /// Expects at least one parameter, whose text is the field name, such as
        /// "MonitoringPassword". A name that matches no case is ignored.
        /// </summary>
        private void OnFocusRequested(object sender, Components.Base.ViewModel.ParameterEventArgs e)
        {
            switch (e.Parameters[0].ToString())
            {
                case "AdministrationPassword":
                    passwordBox_AdmPassword.Focus();
                    break;

                case "ConfigurationPassword":
                    passwordBox_CfgPassword.Focus();
                    break;

                case "MonitoringPassword":
                    passwordBox_MonPassword.Focus();
                    break;

                case "ConfirmAdministrationPassword":
                    passwordBox_Confirm.Focus();
                    break;

                case "ConfirmConfigurationPassword":
                    passwordBox_CfgConfirm.Focus();
                    break;

                case "ConfirmMonitoringPassword":
                    passwordBox_MonConfirm.Focus();
                    break;
            }
        }
    }
}
