/*
 * Drives the start window. It exposes localized labels, tracks which of four UI languages is
 * checked, and switches the thread's UI culture on request. A language change is announced through
 * both an event and the Mediator. On construction it connects two broadcast communication objects
 * on ports 4220 and 4221, stored in the shared static Parameters. Device connection and
 * credentials also live in Parameters. They are cleared by Disconnect, which runs on exit and
 * whenever any colleague sends CloseSettings. Device connection runs on a BackgroundWorker, and
 * the button panel is disabled until the worker completes.
 */
using Commands;
using NLog;
using Services;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Input;
using Components.Base.ViewModel;

namespace DR60Configurator.ViewModel
{
    public class StartWindowViewModel : ControlViewModelBase
    {
        /// <summary>
        /// UpdateLanguageCheck sets exactly one of these four flags true for a known culture name,
        /// and none for any other name.
        /// </summary>
        private bool enUSLanguageChecked;
        private bool ptBRLanguageChecked;
        private bool frFRLanguageChecked;
        private bool esESLanguageChecked;
        private bool buttonsPanelEnabled;

        private ICommand adminToolsCommand;
        private ICommand changeLanguageCommand;
        private ICommand logCommand;

        /// <summary>
        /// A single logger is shared by all instances. It is used only to record failures while
        /// opening the broadcast communications.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("ViewModel.StarWindowViewModel");

        /// <summary>
        /// Handlers receive the new culture name as the only element of the ParameterEventArgs
        /// object array.
        /// </summary>
        public event EventHandler<ParameterEventArgs> OnLanguageChanged;
        
        public string WindowTitle
        {
            get
            {
                return "DR60 Configurator";
            }
        }

        public string SettingsLabel
        {
            get
            {
                // The labels are not cached. Each get reads the resource again.
                return Util.Properties.Resources.Settings;
            }
        }

        public string NewLabel
        {
            get
            {
                return Util.Properties.Resources.New;
            }
        }

        public string CreateNewConfigurationLabel
        {
            get
            {
                return Util.Properties.Resources.Create_new_configuration;
            }
        }

        public string ReceiveLabel
        {
            get
            {
                return Util.Properties.Resources.Receive;
            }
        }

        public string ReceiveConfigurationFromADeviceLabel
        {
            get
            {
                return Util.Properties.Resources.Receive_configuration_from_a_device;
            }
        }

        public string OpenLabel
        {
            get
            {
                return Util.Properties.Resources.Open;
            }
        }

        public string OpenPreviouslySavedConfigurationLabel
        {
            get
            {
                return Util.Properties.Resources.Open_previously_saved_configuration;
            }
        }

        public string SetupLabel
        {
            get
            {
                return Util.Properties.Resources.Setup;
            }
        }
        
        public string CommunicationLabel
        {
            get
            {
                return Util.Properties.Resources.Communication;
            }
        }

        public string ConfigureCommunicationParametersForAConnection
        {
            get
            {
                return Util.Properties.Resources.Configure_communication_parameters_for_a_connection;
            }
        }

        public string ToolsLabel
        {
            get
            {
                return Util.Properties.Resources.Tools;
            }
        }

        public string AdminToolsLabel
        {
            get
            {
                return Util.Properties.Resources.Administrative_Tools;
            }
        }

        public string Description
        {
            get
            {
                return Util.Properties.Resources.Allow_update_firmware_and_license;
            }
        }

        public string EnUSLabel
        {
            get
            {
                return Util.Properties.Resources.en_US;
            }
        }

        public string PtBRLabel
        {
            get
            {
                return Util.Properties.Resources.pt_BR;
            }
        }

        public string FrFRLabel
        {
            get
            {
                return Util.Properties.Resources.fr_FR;
            }
        }

        public string EsESLabel
        {
            get
            {
                return Util.Properties.Resources.es_ES;
            }
        }

        public string LanguageChecked
        {
            get
            {
                // The checks run in a fixed priority: PT, then EN, then FR, and "ES" is the
                // fallback. The fallback also applies when no flag is set. For example, a startup
                // culture of "de-DE" leaves all four flags false, so this returns "ES".
                if (PtBRLanguageChecked)
                {
                    return "PT";
                }
                if (EnUSLanguageChecked)
                {
                    return "EN";
                }
                if (FrFRLanguageChecked)
                {
                    return "FR";
                }
                return "ES";
            }
        }

        public ICommand AdminToolsCommand
        {
            get
            {
                if (adminToolsCommand == null)
                {
                    // The command is created on the first get and the same instance is reused
                    // afterwards.
                    adminToolsCommand = new RelayCommand((param) =>
                    {
                        RaiseOpenDialog(WindowType.ADMINISTRATIVE_TOOLS);
                    });
                }
                return adminToolsCommand;
            }
        }

        public ICommand ChangeLanguageCommand
        {
            get
            {
                // The command parameter is a culture name such as "fr-FR", which is passed
                // straight to ChangeLanguage.
                return changeLanguageCommand ?? (changeLanguageCommand = new DelegateCommand<string>((param) =>
                {
                    ChangeLanguage(param);
                }));
            }
        }

        public bool EnUSLanguageChecked
        {
            get
            {
                return enUSLanguageChecked;
            }
            set
            {
                // The setter always raises PropertyChanged. It also raises it for LanguageChecked,
                // because that value is derived from the four flags.
                enUSLanguageChecked = value;
                RaisePropertyChanged(nameof(EnUSLanguageChecked));
                RaisePropertyChanged(nameof(LanguageChecked));
            }
        }

        public bool PtBRLanguageChecked
        {
            get
            {
                return ptBRLanguageChecked;
            }
            set
            {
                ptBRLanguageChecked = value;
                RaisePropertyChanged(nameof(PtBRLanguageChecked));
                RaisePropertyChanged(nameof(LanguageChecked));
            }
        }

        public bool FrFRLanguageChecked
        {
            get
            {
                return frFRLanguageChecked;
            }
            set
            {
                frFRLanguageChecked = value;
                RaisePropertyChanged(nameof(FrFRLanguageChecked));
                RaisePropertyChanged(nameof(LanguageChecked));
            }
        }

        public bool EsESLanguageChecked
        {
            get
            {
                return esESLanguageChecked;
            }
            set
            {
                esESLanguageChecked = value;
                RaisePropertyChanged(nameof(EsESLanguageChecked));
                RaisePropertyChanged(nameof(LanguageChecked));
            }
        }

        public bool ButtonsPanelEnabled
        {
            get
            {
                return buttonsPanelEnabled;
            }
            set
            {
                buttonsPanelEnabled = value;
                RaisePropertyChanged(nameof(ButtonsPanelEnabled));
            }
        }

        public StartWindowViewModel(string culture)
        {
            // The language flags are set here from the culture passed in, and no culture switch
            // takes place, so no language-changed notification is sent.
            ButtonsPanelEnabled = true;
            UpdateLanguageCheck(culture);

            // Any colleague that sends CloseSettings, including this class's own Connect failure
            // paths, triggers Disconnect. That closes the device connection and clears the user
            // and password.
            Mediator.Register(ViewModelMessages.CloseSettings, (s) => Disconnect(), false);

            // Failures are only logged, and construction continues. If the first Connect throws,
            // the second object has already been created but is never connected.
            try
            {
                Parameters.BroadcastCommunication = new Components.IPRecoveryTool.Model.Communication(4220);
                Parameters.BroadcastCommunication2 = new Components.IPRecoveryTool.Model.Communication(4221);
                Parameters.BroadcastCommunication.Connect();
                Parameters.BroadcastCommunication2.Connect();
            }
            catch (Exception ex)
            {
                logger.ErrorException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns true unless the user answers Yes to the exit question. On Yes, it disconnects
        /// the device and both broadcast communications and then returns false. While a process is
        /// running, the user only gets an information message and is not asked.
        /// </summary>
        public bool EndsApplication()
        {
            var closeWindow = true;

            // The result starts as No, so the process-running branch skips the disconnect block
            // and returns true.
            MessageBoxResult result = MessageBoxResult.No;

            if (Model.Parameters.ProcessRunning)
            {
                GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0} {1}", Util.Properties.Resources.Unable_to_exit, Util.Properties.Resources.There_are_some_process_in_running));
            }
            else
            {
                result = GetService<IMessageBoxService>().ShowQuestionMessage(Util.Properties.Resources.Do_you_really_want_to_exit, false);
            }

            if (result == MessageBoxResult.Yes)
            {
                Disconnect();
                // The broadcast objects can be null if their creation failed in the constructor.
                if (Parameters.BroadcastCommunication != null)
                {
                    Parameters.BroadcastCommunication.Disconnect();
                }

                if (Parameters.BroadcastCommunication2 != null)
                {
                    Parameters.BroadcastCommunication2.Disconnect();
                }
                closeWindow = false;
            }
            return closeWindow;
        }

        /// <summary>
        /// Opens the device connection off the UI thread. A non-null type names the dialog to open
        /// after a successful connection. A null type makes a successful connection show only a
        /// confirmation message.
        /// </summary>
        private void Connect(WindowType? type = null)
        {
            // The result is captured by both lambdas. It is written in DoWork on the worker thread
            // and read in RunWorkerCompleted, which BackgroundWorker raises only after DoWork has
            // finished.
            DR60Result result = DR60Result.SUCCESS;

            var connection = new BackgroundWorker();
            ButtonsPanelEnabled = false;
            ProgressBarVisibility = true;

            connection.DoWork += (s, args) =>
            {
                result = ConfigurationTransfer.OpenConnection(true);
            };

            connection.RunWorkerCompleted += (s, args) =>
            {
                // The panel and progress bar are restored before the result is examined, so every
                // outcome re-enables the buttons.
                ButtonsPanelEnabled = true;
                ProgressBarVisibility = false;

                switch (result)
                {
                    case DR60Result.SUCCESS:
                        if (type != null)
                        {
                            RaiseOpenDialog(type);
                        }
                        else
                        {
                            GetService<IMessageBoxService>().ShowInfoMessage(Resources.Connection_Successfull);
                        }
                        // After a success, CloseColumnConfiguration is broadcast whether or not a
                        // dialog was opened.
                        Mediator.NotifyColleagues(ViewModelMessages.CloseColumnConfiguration, this);
                        break;
                    case DR60Result.CANCELED:
                        // Every failure path first sends CloseSettings, which this instance
                        // handles with Disconnect, and then shows the matching error message.
                        Mediator.NotifyColleagues(ViewModelMessages.CloseSettings, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Authentication_fail);
                        break;
                    case DR60Result.UNABLE_TO_READ_INFO_FROM_DEVICE:
                        Mediator.NotifyColleagues(ViewModelMessages.CloseSettings, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_read_info_from_device);
                        break;
                    default:
                        Mediator.NotifyColleagues(ViewModelMessages.CloseSettings, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_connect_to_device);
                        break;
                }
            };

            // If starting the worker throws, the user sees a generic error message.
            try
            {
                connection.RunWorkerAsync();
            }
            catch
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_illegal_operation_was_performed_See_log_for_details);
            }
        }

        /// <summary>
        /// Resets the connection state and credentials in Parameters. IsConnected is set to false
        /// even when no connection object exists.
        /// </summary>
        private void Disconnect()
        {
            if (Parameters.CommunicationConnection != null)
            {
                Parameters.CommunicationConnection.Disconnect();
            }
            Parameters.IsConnected = false;
            Parameters.User = null;
            Parameters.Password = null;
        }

        private void ChangeLanguage(string lang)
        {
            // The culture is switched only when the checked language differs from the requested
            // one. For example, with EN checked and "fr-FR" requested, the EN clause is true and
            // the switch happens. With EN checked and "en-US" requested, every clause is false and
            // nothing happens. If no flag is set, no clause can be true. The unparenthesized
            // clauses group the same way because && binds tighter than ||.
            if ((ptBRLanguageChecked && lang != "pt-BR") ||
                (EnUSLanguageChecked && lang != "en-US") ||
                 frFRLanguageChecked && lang != "fr-FR" ||
                 esESLanguageChecked && lang != "es-ES")
            {
                // The culture is set before the notification is raised, so handlers that reload
                // resources already see the new UI culture. The flags are updated last.
                // CultureInfo.GetCultureInfo throws CultureNotFoundException for a name it does
                // not recognize.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(lang);
                RaiseLanguageChanged(lang);
                UpdateLanguageCheck(lang);
            }
        }

        private void UpdateLanguageCheck(string lang)
        {
            // The comparisons are exact and case-sensitive. For example, "pt-br" leaves every flag
            // false.
            PtBRLanguageChecked = lang == "pt-BR";
            EnUSLanguageChecked = lang == "en-US";
            FrFRLanguageChecked= lang == "fr-FR";
            EsESLanguageChecked = lang == "es-ES";
        }

        /// <summary>
        /// Listeners attached through the event are notified first, then Mediator colleagues
        /// receive the plain culture name.
        /// </summary>
        protected void RaiseLanguageChanged(string lang)
        {
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(this, new ParameterEventArgs(new object[] { lang }));
            }
            Mediator.NotifyColleagues(ViewModelMessages.LanguageChanged, lang);
        }
    }
}
