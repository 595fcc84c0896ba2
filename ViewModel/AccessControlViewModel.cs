/*
 * Lets the user set new passwords for the ADM, CFG and MON device accounts. Each Apply command
 * checks the typed password against its confirmation with ValidatePasswords and, if it passes,
 * calls ChangePassword. ChangePassword reuses the current connection or asks for a new one, builds
 * a usermod command and an updatelighttpd command, and runs both on a BackgroundWorker. The view
 * is disabled while the worker runs, and Parameters.ProcessRunning is true over the same span. The
 * completed handler restores that state, shows the outcome, and tells other view models through
 * the Mediator that the connection changed or was dropped.
 */
using Components.Base.ViewModel;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.Windows.Input;
using Commands;
using System.ComponentModel;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Manages the "Access Control Set Root Password" Control
    /// </summary>
    public class AccessControlViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Each command is created on first read of its property and then cached, so bindings
        /// always get the same instance.
        /// </summary>
        ICommand applyAdmCommand,
                 applyCfgCommand,
                 applyMonCommand;
        /// <summary>
        /// Backs Enable, which ChangePassword sets to false while the password change runs and back
        /// to true when it completes.
        /// </summary>
        bool enable;
        /// <summary>
        /// The new and confirm passwords for the three accounts, held as plain strings until
        /// ChangePassword turns them into a crypt value and a web hash.
        /// </summary>
        string administrationPassword,
               configurationPassword,
               monitoringPassword,
               confirmAdministrationPassword,
               confirmConfigurationPassword,
               confirmMonitoringPassword;

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string AccessControlLabel 
        { 
            get
            { 
                return Resources.Access_Control; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string AdministrationLabel 
        { 
            get
            { 
                return Resources.Administration; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string ConfigurationLabel 
        { 
            get
            { 
                return Resources.Configuration; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string MonitoringLabel 
        { 
            get
            { 
                return Resources.Monitoring; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string NewPasswordLabel 
        { 
            get
            { 
                return Resources.New_Password; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string ConfirmLabel 
        { 
            get
            { 
                return Resources.Confirm; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related command
        /// </summary>
        public string ApplyLabel 
        { 
            get
            { 
                return Resources.Apply; 
            }
        }

        /// <summary>
        /// Apply a new password for the administration user
        /// </summary>
        public ICommand ApplyAdmPasswordCommand
        {
            get
            {
                if (applyAdmCommand == null)
                {
                    applyAdmCommand = new RelayCommand(param => this.ApplyAdmPasswordClick());
                }
                return applyAdmCommand;
            }
        }

        /// <summary>
        /// Apply a new password for the configuration user
        /// </summary>
        public ICommand ApplyCfgPasswordCommand
        {
            get
            {
                if (applyCfgCommand == null)
                {
                    applyCfgCommand = new RelayCommand(param => this.ApplyCfgPasswordClick());
                }
                return applyCfgCommand;
            }
        }

        /// <summary>
        /// Apply a new password for the monitoring user
        /// </summary>
        public ICommand ApplyMonPasswordCommand
        {
            get
            {
                if (applyMonCommand == null)
                {
                    applyMonCommand = new RelayCommand(param => this.ApplyMonPasswordClick());
                }
                return applyMonCommand;
            }
        }

        /// <summary>
        /// Gets or sets whether the control is enabled
        /// </summary>
        public bool Enable
        { 
            get
            {
                return enable;
            }
            set
            {
                // This setter, like the password setters below, raises PropertyChanged only when
                // the value actually changes.
                if (enable != value)
                {
                    enable = value;
                    RaisePropertyChanged("Enable");
                }
            }
        }

        /// <summary>
        /// Gets or sets the new administration password
        /// </summary>
        public string AdministrationPassword
        { 
            get
            {
                return administrationPassword;
            }
            set
            {
                if (administrationPassword != value)
                {
                    administrationPassword = value;
                    RaisePropertyChanged("AdministrationPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets the new configuration password
        /// </summary>
        public string ConfigurationPassword
        { 
            get
            {
                return configurationPassword;
            }
            set
            {
                if (configurationPassword != value)
                {
                    configurationPassword = value;
                    RaisePropertyChanged("ConfigurationPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets the new monitoring password
        /// </summary>
        public string MonitoringPassword
        { 
            get
            {
                return monitoringPassword;
            }
            set
            {
                if (monitoringPassword != value)
                {
                    monitoringPassword = value;
                    RaisePropertyChanged("MonitoringPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets the new confirm administration password
        /// </summary>
        public string ConfirmAdministrationPassword
        { 
            get
            {
                return confirmAdministrationPassword;
            }
            set
            {
                if (confirmAdministrationPassword != value)
                {
                    confirmAdministrationPassword = value;
                    RaisePropertyChanged("ConfirmAdministrationPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets the new confirm configuration password
        /// </summary>
        public string ConfirmConfigurationPassword
        { 
            get
            {
                return confirmConfigurationPassword;
            }
            set
            {
                if (confirmConfigurationPassword != value)
                {
                    confirmConfigurationPassword = value;
                    RaisePropertyChanged("ConfirmConfigurationPassword");
                }
            }
        }

        /// <summary>
        /// Gets or sets the new confirm monitoring password
        /// </summary>
        public string ConfirmMonitoringPassword
        { 
            get
            {
                return confirmMonitoringPassword;
            }
            set
            {
                if (confirmMonitoringPassword != value)
                {
                    confirmMonitoringPassword = value;
                    RaisePropertyChanged("ConfirmMonitoringPassword");
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AccessControlViewModel()
        {
            // The view starts enabled; only a running password change disables it.
            Enable = true;
        }
        
        /// <summary>
        /// Returns true only when the password is at least 6 characters and equals the
        /// confirmation, and shows an error otherwise. For example, "abc" fails the length check
        /// and leaves emptyConfirmField unchanged. "abcdef" with an empty confirmation fails the
        /// match and sets emptyConfirmField to true. "abcdef" with "abcdeg" also fails the match
        /// but sets it to false.
        /// </summary>
        private bool ValidatePasswords(string password, string confirm, ref bool emptyConfirmField)
        {
            bool isValid = false;

            if (string.IsNullOrEmpty(password) || password.Length < 6)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(String.Format(Resources.The_password_must_be_at_least_X_characters_long, 6));
            }
            else if (password != confirm)
            {
                // emptyConfirmField is written only on a mismatch; the caller uses it to decide
                // which field gets focus.
                emptyConfirmField = string.IsNullOrEmpty(confirm);
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Passwords_do_not_match);
            }
            else
            {
                isValid = true;
            }
            
            return isValid;
        }

        /// <summary>
        /// Changes the password for the specified user
        /// </summary>
        /// <param name="user">User</param>
        /// <param name="password">PLain password</param>
        private void ChangePassword(string user, string password)
        {
            string path = "";
            string webPath = "";
            
            // Over a serial link the commands run as given; over any other protocol they are
            // prefixed with sudo.
            if (Settings.Protocol == CommunicationProtocol.Serial)
            {
                path = "/usr/sbin/usermod";
                webPath = "/bin/updatelighttpd";
            }
            else
            {
                path = "sudo /usr/sbin/usermod";
                webPath = "sudo /bin/updatelighttpd";
            }

            
            // The account name is lowercased for the device. For user "CFG" the command is
            // /usr/sbin/usermod -p '<crypt of password>' cfg, with sudo in front when not on
            // serial.
            string command = string.Format("{0} -p '{1}' {2}", path, Utility.Crypt(password), user.ToLower());
            string lowercaseUser = user.ToLower();
            // The web hash is built from the lowercase user, the fixed realm text and the plain
            // password, then passed with the user to updatelighttpd.
            string hash = Utility.WebHash(lowercaseUser, "Password protected area", password);
            string commandWeb = string.Format("{0} '{1}' {2}", webPath, hash, lowercaseUser);
            // result is a captured local shared by the worker and the completed handler. The
            // worker runs each step only while result equals DR60Result.Successful, so any earlier
            // failure skips the remaining steps.
            DR60Result result = default(DR60Result);
            BackgroundWorker changePassword = new BackgroundWorker();

            // An existing connection is reused when its session user is "adm", or when it is "cfg"
            // and the target is not ADM. While connected otherwise, the prompt uses ADM for an ADM
            // target and CFG for the rest. When not connected, the prompt uses the target account
            // for ADM and CFG. A MON target falls back to CFG; for example, user "MON" with no
            // connection gives connectionUser "CFG".
            bool openConnection = true;
            string connectionUser = "CFG".ToUpper();
            if (Parameters.IsConnected == true && Parameters.CommunicationConnection != null && Parameters.CommunicationConnection.IsConnected == true)
            {
                if ((Parameters.CommunicationConnection.User == "ADM".ToLower()) ||
                    (Parameters.CommunicationConnection.User == "CFG".ToLower() && user != "ADM"))
                {
                    openConnection = false;
                }
                else if (user == "ADM")
                {
                    connectionUser = "ADM".ToUpper();
                }
            }
            else if (user != "MON")
			{
				connectionUser = user;
			}

            if (openConnection)
            {
				// The dialog gets the window type and the account to log in as. If Parameters.User
				// or Parameters.Password is empty afterwards, result becomes Error, so the worker
				// does nothing and the default error message is shown.
				RaiseOpenDialog(new object[] { WindowType.Mini_Open_Connection, connectionUser });

				if (string.IsNullOrEmpty(Parameters.User) || string.IsNullOrEmpty(Parameters.Password))
				{
					result = DR60Result.Error;
				}
			}       
            
            // This UI state is set before the worker starts and undone only in the
            // RunWorkerCompleted handler.
            Parameters.ProcessRunning = true;
            RaiseEditStarted();
            RaiseUpdateStatus(string.Format(Resources.Changing_the_password_for_the_X_user_please_wait, user));
            ProgressBarVisibility = true;
            Enable = false;
            changePassword.DoWork += new DoWorkEventHandler(
            delegate(object s, DoWorkEventArgs args)
            {                

                // Exceptions in the worker are caught and set the result to an error, which the
                // completed handler reports.
                try
                {
                    string data = string.Empty;

                    // A new connection is opened only when none could be reused and no earlier
                    // step failed.
                    if (result == DR60Result.Successful && openConnection == true)
                    {
                        //Connect with naked DR60
                        result = ConfigurationTransfer.OpenConnection(true);
                    }

                    if (result == DR60Result.Successful)
                    {
                        // The usermod command runs first; the web command runs only if it
                        // succeeded, so the web password is never changed alone.
                        result = RunCommand.Execute(Parameters.CommunicationConnection, command, ref data);
                    }

                    if (result == DR60Result.Successful)
                    {
                        result = RunCommand.Execute(Parameters.CommunicationConnection, commandWeb, ref data);
                    }
                }
                catch
                {
                    result = DR60Result.Error;
                }
            });

            // Runs after DoWork finishes, including after an exception caught there, so
            // ProcessRunning, the status text, the progress bar and Enable are always restored.
            changePassword.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            delegate(object s, RunWorkerCompletedEventArgs args)
            {
                //Process finished
                Parameters.ProcessRunning = false;

                //Enable the views of ribbon control
                RaiseEditEnded();

                RaiseUpdateStatus(Resources.Administrative_Tools);
                ProgressBarVisibility = false;
                Enable = true;

                switch (result)
                {
                    case DR60Result.Successful:
                        // On success, ConnectionChanged is sent; AdminToolsWindowViewModel listens
                        // for it and for Disconnect to refresh its ConnectedDevice text.
                        Mediator.NotifyColleagues(ViewModelMessages.ConnectionChanged, this);
                        GetService<IMessageBoxService>().ShowInfoMessage(Resources.Password_changed_successfully);
                        break;
                    // Login, expired-password and open-connection failures send Disconnect before
                    // showing their message.
                    case DR60Result.ErrorInvalidLoginOrPasswordOrUserExpired:
                        Mediator.NotifyColleagues(ViewModelMessages.Disconnect, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
                        break;
                    case DR60Result.ErrorPasswordExpired:
                        Mediator.NotifyColleagues(ViewModelMessages.Disconnect, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_established_connection_was_aborted_by_the_server + "\n" + Resources.Password_expired);
                        break;
                    case DR60Result.ErrorOpenConnection:
                        Mediator.NotifyColleagues(ViewModelMessages.Disconnect, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
                        break;
                    // A device information failure only shows a message and leaves the connection
                    // state as it is.
                    case DR60Result.ErrorDeviceInformation:
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_read_info_from_device);
                        break;
                    // Covers Error, which is set by empty dialog credentials or a caught worker
                    // exception, and any other result not listed.
                    default:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format(Resources.Unable_to_change_user_password, user));
                        break;
                }
            });

            // If the worker cannot be started, only a generic error is shown here.
            try
            {
                //Start Process
                changePassword.RunWorkerAsync();
            }
            catch
            {
                //An error has occurred
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_illegal_operation_was_performed_See_log_for_details);
            }
        }

        /// <summary>
        /// Event handler of "Apply" Button
        /// </summary>
        protected void ApplyAdmPasswordClick()
        {
            // On failure, focus goes to the confirm field only when the confirmation was left
            // empty on a mismatch; otherwise it goes to the password field.
            bool emptyConfirmField = false;
            if (ValidatePasswords(AdministrationPassword, ConfirmAdministrationPassword, ref emptyConfirmField) == true)
            {
                // The account is passed in upper case because ChangePassword compares it with
                // "ADM" and "MON"; it lowercases it only for the device commands.
                ChangePassword("ADM",AdministrationPassword);
            }
            else
            {
                if (emptyConfirmField == true)
                {
                    RaiseSetFocusRequested("ConfirmAdministrationPassword");
                }
                else
                {
                    RaiseSetFocusRequested("AdministrationPassword");
                }
            }
        }

        /// <summary>
        /// Event handler of "Apply" Button
        /// </summary>
        protected void ApplyCfgPasswordClick()
        {
            bool emptyConfirmField = false;
            if (ValidatePasswords(ConfigurationPassword, ConfirmConfigurationPassword, ref emptyConfirmField) == true)
            {
                // Same flow as the ADM handler, using the configuration fields and the "CFG"
                // account.
                ChangePassword("CFG", ConfigurationPassword);
            }
            else
            {
                if (emptyConfirmField == true)
                {
                    RaiseSetFocusRequested("ConfirmConfigurationPassword");
                }
                else
                {
                    RaiseSetFocusRequested("ConfigurationPassword");
                }
            }
        }

        /// <summary>
        /// Event handler of "Apply" Button
        /// </summary>
        protected void ApplyMonPasswordClick()
        {
            bool emptyConfirmField = false;
            if (ValidatePasswords(MonitoringPassword, ConfirmMonitoringPassword, ref emptyConfirmField) == true)
            {
                // Same flow as the ADM handler, using the monitoring fields and the "MON" account.
                ChangePassword("MON", MonitoringPassword);
            }
            else
            {
                if (emptyConfirmField == true)
                {
                    RaiseSetFocusRequested("ConfirmMonitoringPassword");
                }
                else
                {
                    RaiseSetFocusRequested("MonitoringPassword");
                }
            }
        }
    }
}
