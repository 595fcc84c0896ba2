/*
 * Runs the main window of a configurator for a DR60 device. It opens CID configuration files
 * together with their structured-text, external-reference and DNP3 companion files, saves them all
 * under one shared hash, and receives configurations from or sends them to a connected device.
 * Shared state lives in the static Parameters and Settings objects, which this view model reads
 * and rewrites. The view hears of changes through property notifications, the class's own events
 * and Mediator messages. Device work runs on BackgroundWorker instances: the menu is disabled
 * while a worker runs, and the worker's completion handler restores it and reports the DR60Result.
 * Sending is split in two steps: PrepareToSendConfiguration checks the user and raises the
 * history-management event, while StartSendConfiguration checks the device and hands off to
 * SendConfiguration, which ends in Connect when the device address changed or in Reload otherwise.
 */
#region Usages

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Input;
using System.Xml;
using Commands;
using Components.Base.ViewModel;
using Components.Communication.Model;
using Components.Communication.Util;
using Components.ConfigurationHistory.Model;
using Components.DNP3.Model;
using Components.Dataset.Model;
using Components.GOOSE.Model;
using Components.IEC61850.Util;
using Components.ReportConfig;
using Components.ReportConfig.Util;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60DriverBase;
using Drivers;
using IEC61850.SCL;
using NLog;
using Services;
using Constants = DR60Configurator.Util.Constants;
using CommunicationProtocol = DR60Configurator.Util.CommunicationProtocol;
using Communication = Components.Communication.Model.Communication;
using Device = Components.ReportConfig.Util.Device;

#endregion

namespace DR60Configurator.ViewModel
{
    public class MainWindowViewModel : ControlViewModelBase
    {
        #region Variables

        private static Logger logger = LogManager.GetLogger("ViewModel.MainWindowViewModel");

        /// <summary>
        /// Copy of the login taken in SendConfiguration just before the tool reconnects to a
        /// changed device address. Connect copies it back into Parameters when the user or password
        /// there has become empty.
        /// </summary>
        private string currentUser;
        /// <summary>
        /// Raw user code shown by SelectedUser. It must be non-null and either empty or one of MON,
        /// CFG or ADM in any letter case, because the getter upper-cases it and looks it up in a
        /// fixed dictionary.
        /// </summary>
        private string selectedUser;
        private string currentPassword;

        private string statusBarText;
        private string connectedDevice;
        /// <summary>
        /// Address the device had before a send moved it to a new TCP/IP address. It is set only in
        /// SendConfiguration's success branch, and SetPreviousIpAddress writes it back into
        /// Settings when the new configuration does not take effect.
        /// </summary>
        private string previousIpAddress;
        private bool enableMenu;

        private bool tabAnalogEnabled;

        /// <summary>
        /// Last report file opened after generation. GenerateReport uses its name and folder as the
        /// defaults for the next save dialog while the file or folder still exists.
        /// </summary>
        private FileInfo LastReportOutputFile;

        /// <summary>
        /// Filled by reference in ValidateDatasets and read by UpdateDatasets, so ValidateDatasets
        /// must have run, and found bad references, before UpdateDatasets is called.
        /// </summary>
        private List<tDataSet> datasetsToChange = new List<tDataSet>();
        #endregion //Variables

        /// <summary>
        /// Event Handler for opening File
        /// </summary>
        public event EventHandler OnOpenFile;

        /// <summary>
        /// Raised after StartSendConfiguration overwrites the stored identification with the values
        /// read from the device.
        /// </summary>
        public event EventHandler OnIdentificationUpdated;
        /// <summary>
        /// Raised by PrepareToSendConfiguration only after the user passed authentication and did
        /// not decline the network-address question.
        /// </summary>
        public event EventHandler OnConfigurationHistoryManager;
        /// <summary>
        /// Raised after dataset references are rewritten during a save, and when Connect or Reload
        /// finish with reloadInterface set.
        /// </summary>
        public event EventHandler OnDatasetUpdated;

        #region Properties

        /// <summary>
        /// Background generator for configuration reports. Its Finished handler, wired in the
        /// constructor, opens the produced file.
        /// </summary>
        public ReportBackgroundWorker ReportWorker { get; private set; }

        #region Menus

        /// <summary>
        /// Each label is read from the resource class on every get, without caching.
        /// </summary>
        public string FileLabel { get { return Util.Properties.Resources.File; } }

        public string NewConfigurationLabel { get { return Util.Properties.Resources.New_Configuration; } }

        public string OpenConfigurationLabel { get { return Util.Properties.Resources.Open_Configuration; } }

        public string SaveConfigurationLabel { get { return Util.Properties.Resources.Save_Configuration; } }

        public string SaveConfigurationAsLabel { get { return Util.Properties.Resources.Save_Configuration_As; } }

        public string ReceiveConfigurationLabel { get { return Util.Properties.Resources.Receive_Configuration; } }

        public string SendConfigurationLabel { get { return Util.Properties.Resources.Send_Configuration; } }

        public string ExitLabel { get { return Util.Properties.Resources.Exit; } }

        public string GeneralLabel { get { return Util.Properties.Resources.General; } }

        public string AnalogLabel { get { return Util.Properties.Resources.Analog; } }

        public string BinaryLabel { get { return Util.Properties.Resources.Binary; } }

        public string CommunicationLabel { get { return Util.Properties.Resources.Communication; } }

        public string SynchronizationLabel { get { return Util.Properties.Resources.Synchronization; } }

        public string RecordingLabel { get { return Util.Properties.Resources.Recording; } }

        public string TriggeringLabel { get { return Util.Properties.Resources.Triggering; } }

        /// <summary>
        /// Unlike the other labels, this one comes from the shared Components.Base resource set
        /// rather than the application's Util resources.
        /// </summary>
        public string GenerateReportLabel { get { return Components.Base.Properties.Resources.ExportReport; } }

        #endregion //Menus

        #region Commands

        /// <summary>
        /// Gets the Open Configuration command.
        /// </summary>
        public ICommand OpenConfigurationCommand { get; private set; }

        /// <summary>
        /// Gets the Save Configuration command.
        /// </summary>
        public ICommand SaveConfigurationCommand { get; private set; }

        /// <summary>
        /// Gets the Save Configuration As command.
        /// </summary>
        public ICommand SaveConfigurationAsCommand { get; private set; }

        /// <summary>
        /// Gets the Read Configuration command.
        /// </summary>
        public ICommand ReadConfigurationCommand { get; private set; }

        /// <summary>
        /// Gets the Send Configuration command.
        /// </summary>
        public ICommand SendConfigurationCommand { get; private set; }

        /// <summary>
        /// Export to PDF command.
        /// </summary>
        public ICommand GenerateReportCommand { get; private set; }
        #endregion //Commands

        /// <summary>
        /// Gets the Window Title.
        /// </summary>
        public string WindowTitle
        {
            // The file name is added only when the configuration has a saved file. For example, a
            // saved file C:\cfg\relay.cid gives "DR60 Configurator - C:\cfg\relay.cid", assuming
            // FileName holds the full path, while an unsaved received configuration shows only
            // "DR60 Configurator".
            get
            {
                var title = "DR60 Configurator";
                if (IsSaved && Parameters.ActiveConfiguration != null)
                {
                    title = $"{title} - {Parameters.ActiveConfiguration.FileName}";
                }
                return title;
            }
        }

        /// <summary>
        /// Gets or sets the Status Bar Text.
        /// </summary>
        public string StatusBarText
        {
            get { return this.statusBarText; }
            set
            {
                // Notifies only on a real change, so setting the same text twice does not refresh
                // the status bar.
                if (this.statusBarText != value)
                {
                    this.statusBarText = value;
                    this.RaisePropertyChanged("StatusBarText");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Device IP in the Status Bar.
        /// </summary>
        public string ConnectedDevice
        {
            get { return this.connectedDevice; }
            set
            {
                if (connectedDevice != value)
                {
                    connectedDevice = value;
                    this.RaisePropertyChanged("ConnectedDevice");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Menu is enabled.
        /// </summary>
        public bool EnableMenu
        {
            get { return this.enableMenu; }
            set
            {
                if (this.enableMenu != value)
                {
                    this.enableMenu = value;
                    this.RaisePropertyChanged("EnableMenu");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Analog tab is enabled.
        /// </summary>
        public bool TabAnalogEnabled
        {
            get { return this.tabAnalogEnabled; }
            set
            {
                // Unlike the other setters, this one raises the notification even when the value
                // has not changed.
                this.tabAnalogEnabled = value;
                this.RaisePropertyChanged("TabAnalogEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that the configuration is saved
        /// </summary>
        public bool IsSaved
        {
            // The flag is kept in Parameters, not in a field. The setter therefore announces
            // WindowTitle, which depends on it, rather than IsSaved itself.
            get { return Parameters.IsSaved; }
            set
            {
                Parameters.IsSaved = value;
                this.RaisePropertyChanged("WindowTitle"); 
            }
        }

        public string SelectedUser
        {
            get
            {
                // Turns the stored code into a localized label, comparing without regard to case.
                // For example, "cfg" becomes "User: " followed by the Configuration text, and an
                // empty code gives "User: " with nothing after it.
                Dictionary<string, string> users = new Dictionary<string, string>
                {
                    { "MON", Util.Properties.Resources.Monitoring },
                    { "CFG", Util.Properties.Resources.Configuration },
                    { "ADM", Util.Properties.Resources.Administration }
                };

                return string.Format(
                    "{0}: {1}",
                    Util.Properties.Resources.User,
                    this.selectedUser != "" ? users[this.selectedUser.ToUpper()] : this.selectedUser);
            }

            set
            {
                this.selectedUser = value;
                this.RaisePropertyChanged("SelectedUser");
            }
        }
        #endregion //Properties

        #region Constructor

        public MainWindowViewModel()
        {
            // Sets the status bar, the connected-device text and the user label from whatever
            // connection Parameters already holds when the window is built.
            this.ProgressBarVisibility = false;
            this.StatusBarText = "DR60 Configurator";
            this.UpdateConnectedDevice();
            this.EnableMenu = true;
            this.SelectedUser = Parameters.CommunicationConnection != null
                ? Parameters.CommunicationConnection.User
                : string.Empty;

            // Keeps the status bar in step with connections made elsewhere. A disconnect message
            // also closes the connection and sends UpdateDeviceStatus through DeviceDisconnected.
            this.Mediator.Register(
               ViewModelMessages.DeviceHasConnected,
               s =>
               {
                   this.UpdateConnectedDevice();
                   return;
               }, false);

            this.Mediator.Register(
               ViewModelMessages.DeviceHasDisconnected,
               s =>
               {
                   this.DeviceDisconnected();
                   return;
               }, false);

            this.ReportWorker = new ReportBackgroundWorker();
            // Runs when a report job ends. The file is opened only when the job raised no error,
            // returned true, and left a file that the current user may read.
            this.ReportWorker.Finished += (sender, e) =>
            {
                FileSystemRights rights = FileSystemRights.Read;
                string reportPath = (sender as ReportBackgroundWorker).LastOutputFilename;
                // Because of short-circuit evaluation, e.Result is cast to bool only when e.Error
                // is null, so a failed job never reaches the cast.
                if (e.Error == null && (bool)e.Result && File.Exists(reportPath) && Components.Base.Util.CurrentUserSecurity.HasFileAccess(reportPath, rights))
                {
                    this.LastReportOutputFile = new FileInfo(reportPath);
                    Process process = new Process();
                    process.StartInfo.WorkingDirectory = this.LastReportOutputFile.Directory.FullName;
                    // Starts explorer in the report's folder with just the file name, so the
                    // system opens the file with its associated viewer. No window or redirected
                    // streams are created for the process.
                    process.StartInfo.FileName = "explorer";
                    process.StartInfo.Arguments = this.LastReportOutputFile.Name;
                    process.StartInfo.RedirectStandardInput = false;
                    process.StartInfo.RedirectStandardOutput = false;
                    process.StartInfo.RedirectStandardError = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.Start();
                }
            };

            this.OpenConfigurationCommand = new RelayCommand(param =>
            {
                // Offers to save pending changes before the file dialog replaces the active
                // configuration.
                this.MustSave();

                IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();
                string filename = messageBoxService.OpenFileDialog(".cid", "CID Files |*.cid|All Files|*.*");
                // An empty name from the dialog counts as a cancel. A chosen file is opened as a
                // saved file, so the title shows its name and Save writes back to it.
                if (filename != string.Empty)
                {
                    this.Open(filename, isSaved: true);
                }
            });

            this.SaveConfigurationCommand = new RelayCommand(param =>
            {
                this.SaveFile();
            });

            this.SaveConfigurationAsCommand = new RelayCommand(param =>
            {
                this.SaveFileAs();
            });

            // Reading the configuration from the device, sending to it and exporting a PDF each
            // delegate to a method that runs its own prompts and checks.
            this.ReadConfigurationCommand = new RelayCommand(param => this.ReadConfiguration());

            this.SendConfigurationCommand = new RelayCommand(param => this.PrepareToSendConfiguration());

            this.GenerateReportCommand = new RelayCommand(param => this.ExportConfigurationAsPDF());
        }
        #endregion //Constructor

        #region Methods

        #region Public

        /// <summary>
        /// Update ConnectedDevice Status
        /// </summary>
        public void UpdateConnectedDevice()
        {
            // Copies the connection text kept in Parameters into the bound property, which
            // notifies the view only if the text changed.
            this.ConnectedDevice = Parameters.ConnectedString;
        }

        /// <summary>
        /// Disconnect from device and update status variables
        /// </summary>
        public void Disconnect()
        {
            // Closes the open connection, if there is one, and always marks Parameters as
            // disconnected.
            if (Parameters.CommunicationConnection != null)
            {
                Parameters.CommunicationConnection.Disconnect();
            }

            Parameters.IsConnected = false;
        }

        /// <summary>
        /// Open the file provided in the parameter.
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="mustSave">If the config has modifications, it should be saved</param>
        /// <param name="isSaved">Whether file should be saved or not</param>
        /// <returns>The result of the open operation</returns>
        public DR60Result Open(string fileName, bool mustSave = false, bool isSaved = true)
        {
            // Returns Success, ConfigurationVersionNotSupported, or TransferConfigurationFail for
            // any other exception. All failures are reported to the user in a message box here, so
            // callers only need to check the returned value.
            DR60Result result = DR60Result.Success;
            try
            {
                // Read the opened archive to check if the file can be opened
                SCLManager scm = new SCLManager();

                XmlDocument xd = scm.Load(fileName);

                // The version comes from the configVersion attribute of the first IED element. A
                // file with no IED element gets version 0 and is then rejected below.
                XmlNode iedNode = xd.SelectSingleNode("//scl:IED", scm.XMLManager);

                // Parsing uses the invariant culture and allows only a decimal point. For example,
                // "2.1" gives 2.1 and passes the check below, "0.9" gives 0.9 and is rejected, and
                // "1,5" throws FormatException, which ends up as TransferConfigurationFail.
                decimal cfgVer = (iedNode != null && !string.IsNullOrEmpty(iedNode.Attributes["configVersion"].Value))
                    ? decimal.Parse(iedNode.Attributes["configVersion"].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture)
                    : decimal.Zero;

                // The result is set before throwing so that the catch block keeps this specific
                // code and skips RestoreDefaultConfiguration.
                if (cfgVer < 1)
                {
                    result = DR60Result.ConfigurationVersionNotSupported;
                    throw new NotSupportedException(string.Format("{0}\n{1}", Util.Properties.Resources.Configuration_version_not_supported, Util.Properties.Resources.The_configuration_will_not_be_loaded));
                }

                //Generate ICD template if the file is import from outside
                if (fileName != Parameters.SelectedICD)
                {
                    // Files other than the current template need a template built from their own
                    // model. That model is read from the model value of the LPHD node in the BSE
                    // logical device.
                    string cortec = string.Empty;
                    XmlNode lphdNode = xd.SelectSingleNode("//scl:LDevice[@inst='BSE']/scl:LN[@lnClass='LPHD']", scm.XMLManager);
                    cortec = lphdNode.SelectSingleNode("descendant::scl:DAI[@name='model']/scl:Val", scm.XMLManager).FirstChild.Value;

                    // The model is accepted only when it is non-empty and is exactly 23 characters
                    // long after GetCortecWithoutLastTwoFileds. Any other length throws, which the
                    // catch turns into TransferConfigurationFail.
                    if (!String.IsNullOrEmpty(cortec) && Extra.Utility.GetCortecWithoutLastTwoFileds(cortec).Length == 23)
                    {
                        Parameters.SelectedPartNumber = cortec;
                    }
                    else
                    {
                        throw new ArgumentException(Util.Properties.Resources.Configuration_not_supported);
                    }

                    // The driver is chosen by configuration version. It writes the default ICD
                    // template for this model, and the file's version becomes the active one only
                    // when a driver exists; otherwise the open fails.
                    IDriver driver = DriverConstructor.Create(cfgVer);
                    if (driver != null)
                    {
                        Parameters.ActiveDriver = driver;
                        Parameters.ActiveDriver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, cortec, Statistics.CreateTGSNStatisticsLogicalNodes);
                        Parameters.SelectedICD = Constants.DEFAULT_ICD_FILE;
                        Parameters.ConfigVersion = cfgVer;
                    }
                    else
                    {
                        logger.Error(Util.Properties.Resources.Unable_to_load_the_template_for_this_configuration);
                        throw new NotSupportedException(string.Format("{0}\n{1}", Util.Properties.Resources.Configuration_not_supported, Util.Properties.Resources.The_configuration_will_not_be_loaded));
                    }
                }

                // Companion file names are derived from the CID path, so each CID carries its own
                // logic, external-reference and DNP3 files next to it.
                string stFileName = Extra.Utility.GetSTFileName(fileName);
                string extRefFileName = Extra.Utility.GetExtRefFileName(fileName);
                string dnp3FileName = Components.DNP3.Util.Utilities.GetDNP3FileName(fileName);

                // Both the default and the active configuration are rebuilt here, and the
                // companion objects are loaded before the hash checks below test them.
                Parameters.DefaultConfiguration = new Configuration(Parameters.SelectedICD);
                Parameters.ActiveConfiguration = new Configuration(fileName);
                Parameters.ActiveStructuredTextConfiguration = new StructuredTextConfiguration(stFileName);
                Parameters.ActiveExternalReferences = new ExternalReference(extRefFileName);
                Parameters.ActiveDNP3Config = new DNP3Configuration(dnp3FileName);
                // Network settings and binary input levels are refreshed only after
                // ActiveConfiguration has been replaced, so they use the newly loaded data.
                Parameters.SetActiveNetworkConfiguration();
                DigitalChannels.UpdateBinaryInputsVoltageLevel();

                // Each companion file stores the hash of the CID it was saved with (see SaveFile).
                // A file that exists but carries a different hash is discarded rather than applied
                // to the wrong configuration.
                if (File.Exists(stFileName) && !Extra.Utility.CheckFileHash(fileName, Parameters.ActiveStructuredTextConfiguration.Hash))
                {
                    string message = string.Format("{0}\n{1}", Util.Properties.Resources.The_logic_file_does_not_match_the_current_configuration_file, Util.Properties.Resources.Logics_will_be_not_loaded);
                    // For the logic file, RemoveAllRBDR's return value replaces mustSave, so
                    // whether a save is requested depends on that call. The other two mismatches
                    // below always request a save.
                    mustSave = DigitalInputsLogic.RemoveAllRBDR();
                    this.GetService<IMessageBoxService>().ShowInfoMessage(message);
                    Parameters.ActiveStructuredTextConfiguration.Clear();
                }

                if (File.Exists(extRefFileName) && !Extra.Utility.CheckFileHash(fileName, Parameters.ActiveExternalReferences.References.hash))
                {
                    string message = string.Format("{0}\n{1}", Util.Properties.Resources.The_external_references_file_does_not_match_the_current_configuration_file, Util.Properties.Resources.External_references_will_not_be_loaded);
                    this.GetService<IMessageBoxService>().ShowInfoMessage(message);
                    Parameters.ActiveExternalReferences.ClearList();
                    mustSave = true;
                }

                // Unlike the other two files, a mismatched DNP3 file is reset to defaults rather
                // than cleared.
                if (File.Exists(dnp3FileName) && !Extra.Utility.CheckFileHash(fileName, Parameters.ActiveDNP3Config.DNP3Config.hash))
                {
                    string message = string.Format(
                        "{0}\n{1}",
                        Components.LanguageResources.Properties.Resources.The_DNP3_configuration_file_does_not_match_the_current_configuration_file,
                        Components.LanguageResources.Properties.Resources.DNP3_configuration_will_not_be_loaded);
                    this.GetService<IMessageBoxService>().ShowInfoMessage(message);
                    Parameters.ActiveDNP3Config.ResetToDefault();
                    mustSave = true;
                }

                // MustSave drives the save prompt in MustSave(), and IsSaved decides whether Save
                // writes in place or asks for a path.
                Parameters.MustSave = mustSave;
                this.IsSaved = isSaved;
                // A configuration flagged as new gets its daylight-saving dates removed, its LCCH
                // settings written with HA redundancy from the default configuration, and its
                // "RedConn" physical connection removed.
                if (Parameters.ActiveConfiguration.NewConfig)
                {
                    Parameters.ActiveConfiguration.RemoveDaylightTimeDates();
                    Parameters.ActiveDriver.SaveLCCHSettings(Parameters.ActiveConfiguration.SCLObject, Parameters.DefaultConfiguration.SCLObject, NetworkRedundancyType.NET_RED_HA);
                    Communication.RemovePhysConn(Parameters.ActiveConfiguration.SCLObject, "RedConn");
                }

                // The Analog tab is enabled when the device constants report at least one analog
                // or transducer input.
                TabAnalogEnabled = (DR60Constants.ACTIVE_ANALOG_INPUTS > 0) || (DR60Constants.ACTIVE_TRANSDUCER_INPUTS > 0);

                // Notifies the views only after every piece of state above has been set.
                this.RaiseOpenFile();
            }
            catch (Exception ex)
            {
                this.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                // Except when the version was rejected, the template and default configuration are
                // rebuilt from the previously active configuration, and any other failure is
                // reported as TransferConfigurationFail.
                if (result != DR60Result.ConfigurationVersionNotSupported)
                {
                    this.RestoreDefaultConfiguration();
                    result = DR60Result.TransferConfigurationFail;
                }
            }

            // After a failed open with no active configuration left, the window cannot show
            // anything, so it asks to be closed.
            if (result != DR60Result.Success && Parameters.ActiveConfiguration == null)
            {
                this.RaiseCloseRequested(null);
            }

            return result;
        }

        /// <summary>
        /// This method sets default configuration
        /// </summary>
        public void OpenDefaultConfiguration()
        {
            // Does nothing unless a driver exists for the current version and a part number is
            // set. The generated template is opened as unsaved, so a later Save asks for a path.
            IDriver driver = DriverConstructor.Create(Parameters.ConfigVersion);
            if (driver != null && !string.IsNullOrEmpty(Parameters.SelectedPartNumber))
            {
                Parameters.ActiveDriver = driver;
                Parameters.ActiveDriver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, Parameters.SelectedPartNumber, Statistics.CreateTGSNStatisticsLogicalNodes);
                Parameters.SelectedICD = Constants.DEFAULT_ICD_FILE;
                this.Open(Parameters.SelectedICD, false, false);
            }
        }

        /// <summary>
        /// Receive the configuration from connected device
        /// </summary>
        public void ReadConfiguration()
        {
            // Only one device operation may run at a time; ProcessRunning is set here and cleared
            // in the completion handler.
            if (Parameters.ProcessRunning)
            {
                this.GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0} {1}", Util.Properties.Resources.Unable_to_receive_configuration_from_device, Util.Properties.Resources.There_are_some_process_in_running));
                return;
            }

            this.MustSave();

            // The user must hold CFG or ADM rights. If the login is refused while nothing is
            // loaded, the window closes.
            if (!this.ValidateAuthentication())
            {
                if (Parameters.ActiveConfiguration == null)
                {
                    this.RaiseCloseRequested(null);
                }

                return;
            }

            DR60Result result = DR60Result.Success;

            // Parameters.ProcessRunning, the status text, the progress bar and the menu are all
            // set before the worker starts, and the completion handler resets all four.
            BackgroundWorker worker = new BackgroundWorker();
            Parameters.ProcessRunning = true;
            this.StatusBarText = Util.Properties.Resources.Receiving_configuration_please_wait;
            this.ProgressBarVisibility = true;
            this.EnableMenu = false;

            worker.DoWork += (s, args) =>
            {
                // A new connection is opened when there is none, when it is down, or when its user
                // is "mon", the lowercase form of the monitoring code.
                if (Parameters.CommunicationConnection == null || !Parameters.IsConnected || Parameters.CommunicationConnection.User == "MON".ToLower())
                {
                    result = ConfigurationTransfer.OpenConnection(true);
                }

                if (result == DR60Result.Success)
                {
                    result = ConfigurationTransfer.ReceiveConfiguration(Parameters.CommunicationConnection);
                }
            };

            // This handler runs after the worker, and on its result: cleanup first, then a message
            // and Mediator notices for each failure kind.
            worker.RunWorkerCompleted += (s, args) =>
            {
                Parameters.ProcessRunning = false;
                this.StatusBarText = "DR60 Configurator";
                this.ProgressBarVisibility = false;
                this.EnableMenu = true;
                switch (result)
                {
                    case DR60Result.Success:
                        // The received file is written as configuration.cid under TEMP_PATH and
                        // opened with mustSave true and isSaved false. The user is therefore asked
                        // to save it and must choose a path.
                        if (this.Open(Path.Combine(Constants.TEMP_PATH, "configuration.cid"), true, false) == DR60Result.Success)
                        {
                            this.GetService<IMessageBoxService>().ShowInfoMessage(Util.Properties.Resources.Configuration_successfully_received_The_new_configuration_was_loaded);
                        }

                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasConnected, this);
                        break;
                    case DR60Result.AuthenticationFail:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Authentication_fail);
                        break;
                    case DR60Result.CommunicationPasswordExpired:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Util.Properties.Resources.An_established_connection_was_aborted_by_the_server, Util.Properties.Resources.Password_expired));
                        break;
                    case DR60Result.CommunicationFailed:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_connect_to_device);
                        break;
                    case DR60Result.UnableToReadInfoFromDevice:
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_read_info_from_device);
                        break;
                    default:
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_receive_configuration_from_device);
                        break;
                }

                // Refreshes the status bar whatever the outcome. With no configuration loaded, any
                // failure closes the window.
                this.UpdateConnectedDevice();
                if (result != DR60Result.Success && Parameters.ActiveConfiguration == null)
                {
                    this.RaiseCloseRequested(null);
                }
            };

            try
            {
                worker.RunWorkerAsync();
            }
            catch
            {
                this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
                this.UpdateConnectedDevice();
            }
        }

        /// <summary>
        /// Send the current configuration
        /// </summary>
        /// <param name="logMessage">Message for historic control</param>
        /// <param name="reloadInterface">Reload user interface</param>
        public void SendConfiguration(string logMessage, bool reloadInterface = false)
        {
            // Same single-operation guard as ReadConfiguration.
            if (Parameters.ProcessRunning)
            {
                this.GetService<IMessageBoxService>().ShowInfoMessage($"{Util.Properties.Resources.Unable_to_send_configuration_to_device} {Util.Properties.Resources.There_are_some_process_in_running}");
                return;
            }

            DR60Result result = DR60Result.Success;
            BackgroundWorker worker = new BackgroundWorker();
            Parameters.ProcessRunning = true;
            this.StatusBarText = Util.Properties.Resources.Sending_configuration_please_wait;
            this.ProgressBarVisibility = true;
            this.EnableMenu = false;
            // Filled on the worker thread after a successful send and read in the completion
            // handler, where it becomes the new TCP/IP address.
            string ipAddress = string.Empty;

            worker.DoWork += (s, args) =>
            {
                // Unlike ReadConfiguration and StartSendConfiguration, a monitoring-user
                // connection is not replaced here; only a missing or broken connection is
                // reopened.
                if (Parameters.CommunicationConnection == null || !Parameters.IsConnected)
                {
                    result = ConfigurationTransfer.OpenConnection(true);
                }

                if (result == DR60Result.Success)
                {
                    result = ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, Parameters.ActiveDriver, logMessage);
                }

                if (result == DR60Result.Success)
                {
                    ipAddress = ConfigurationTransfer.GetIpAddress();
                }
            }; 

            worker.RunWorkerCompleted += (s, args) =>
            {
                Parameters.ProcessRunning = false;
                this.StatusBarText = "DR60 Configurator";
                this.ProgressBarVisibility = false;
                this.EnableMenu = true;
                switch (result)
                {
                    case DR60Result.Success:
                        // When the sent configuration moves the device to another address, the
                        // connection is rebuilt: the login is saved for Connect, the old address
                        // is kept for rollback, and TCP/IP settings switch to the new one.
                        if (Extra.Utility.ChangedIpAddress(Settings.IpAddress, Parameters.GetIpAddressList()))
                        {
                            this.currentUser = Parameters.User;
                            this.currentPassword = Parameters.Password;
                            this.SelectedUser = Parameters.User;
                            if (Settings.Protocol == CommunicationProtocol.TCP_IP)
                            {
                                this.previousIpAddress = Settings.IpAddress;
                                Settings.IpAddress = ipAddress;
                            }

                            // The old connection is announced as lost before Connect starts, and
                            // Connect waits 15 seconds before dialing the new address.
                            this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                            this.Connect(reconecting: true, reloadInterface: reloadInterface);
                        }
                        else
                        {
                            // When the address is the same, Reload polls the device status on the
                            // existing connection and compares configurations.
                            this.Reload(reloadInterface);
                        }

                        // Both notices go out as soon as the send succeeds, while the reconnect or
                        // reload is still running in the background.
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceConfigurationSent, this);
                        this.Mediator.NotifyColleagues(ViewModelMessages.ConfigurationHistory, this);
                        break;

                    case DR60Result.CommunicationPasswordExpired:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Util.Properties.Resources.An_established_connection_was_aborted_by_the_server, Util.Properties.Resources.Password_expired));
                        break;
                    case DR60Result.AuthenticationFail:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Authentication_fail);
                        break;
                    case DR60Result.CommunicationFailed:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_connect_to_device);
                        break;
                    case DR60Result.TransferConfigurationFail:
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_send_configuration_to_device);
                        break;
                    case DR60Result.UnableToReadInfoFromDevice:
                        this.GetService<IMessageBoxService>().ShowInfoMessage(Util.Properties.Resources.Unable_to_read_info_from_device);
                        break;
                    case DR60Result.ConfigurationFailedDueToInvalidFile:
                        this.GetService<IMessageBoxService>().ShowErrorMessage($"{Util.Properties.Resources.Unable_to_send_configuration_to_device}\n{Util.Properties.Resources.The_configuration_file_is_invalid}");
                        break;
                    default:
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
                        break;
                }
            };

            try
            {
                worker.RunWorkerAsync();
            }
            catch
            {
                this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
                this.UpdateConnectedDevice();
            }
        }
      
        /// <summary>
        /// Call Connection Dialog
        /// </summary>
        /// <param name="type">Dialog Type</param>
        /// <param name="reconecting">If is reconnecting</param>
        /// <param name="restoredConfig">If is sending the restored configuration</param>
        /// <param name="reloadInterface">Reload user interface</param>
        public void Connect(WindowType? type = null, bool reconecting = false, bool restoredConfig = false, bool reloadInterface = false)
        {
            DR60Result result = DR60Result.Success;

            BackgroundWorker worker = new BackgroundWorker();

            // Credentials are restored only on a reconnect, and only when Parameters has lost the
            // user or the password.
            if (reconecting)
            {
                if (string.IsNullOrEmpty(Parameters.User) || string.IsNullOrEmpty(Parameters.Password))
                {
                    Parameters.User = this.currentUser;
                    Parameters.Password = this.currentPassword;
                }
            }

            this.StatusBarText = Util.Properties.Resources.Connecting_to_device_please_wait;
            this.ProgressBarVisibility = true;
            this.EnableMenu = false;

            worker.DoWork += (s, args) =>
            {
                // The 15-second pause runs on the worker thread, giving the device time to come up
                // on its new settings before dialing.
                if (reconecting)
                {
                    Thread.Sleep(15000);
                }

                // DeviceHasConnected is sent from the worker thread as soon as the link opens.
                // CheckConfigStatus then polls for up to 35 attempts of 2 seconds each.
                result = ConfigurationTransfer.OpenConnection(true);
                if (result == DR60Result.Success)
                {
                    this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasConnected, this);
                    result = this.CheckConfigStatus();                                        
                }
            };

            worker.RunWorkerCompleted += (s, args) =>
            {
                // The progress dialog is hidden here as well, since a send reaches Connect through
                // SendConfiguration.
                this.StatusBarText = "DR60 Configurator";
                this.ProgressBarVisibility = false;
                this.EnableMenu = true;
                this.Mediator.NotifyColleagues(ViewModelMessages.HideProgressDialog, this);

                switch (result)
                {
                    case DR60Result.Success:
                        // A requested dialog type means this connect was started to open that
                        // dialog, so the configuration comparison is skipped.
                        if (type.HasValue)
                        {
                            this.RaiseOpenDialog(new object[] { type });
                        }
                        else if (!restoredConfig)
                        {
                            if (this.CheckConfigurationSent(Util.Properties.Resources.Connection_Successfull, reconecting))
                            {
                                Parameters.SetActiveNetworkConfiguration();
                            }
                            else
                            {
                                this.SetPreviousIpAddress();
                                // Recursive reconnect to the previous address with restoredConfig
                                // set, so the Success branch skips CheckConfigurationSent and
                                // cannot recurse again; ConfigurationFailed or DeviceNotReady on
                                // that retry does not reconnect again.
                                this.Connect(reconecting: true, restoredConfig: true, reloadInterface: reloadInterface);
                            }
                        }

                        break;
                    case DR60Result.ConfigurationFailed:
                    case DR60Result.DeviceNotReady:
                        this.ShowMessageMatchConfigNOK(!restoredConfig);
                        this.SetPreviousIpAddress();
                        // Same restore path as above: the device did not load the new
                        // configuration, so the address is rolled back and the tool reconnects to
                        // it once.
                        if (!restoredConfig)
                        {
                            this.Connect(reconecting: true, restoredConfig: true, reloadInterface: reloadInterface);
                        }
                        break;
                    case DR60Result.AuthenticationFail:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Authentication_fail);
                        break;
                    case DR60Result.UnableToReadInfoFromDevice:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_read_info_from_device);
                        break;
                    default:
                        this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_connect_to_device);
                        break;
                }

                // With reloadInterface set, the views reload whatever the outcome, because
                // datasets may have been rewritten before the send.
                if (reloadInterface)
                {
                    this.RaiseOpenFile();
                    this.RaiseDatasetUpdated();
                }
            };

            try
            {
                worker.RunWorkerAsync();
            }
            catch
            {
                this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
            }
        }

        /// <summary>
        /// Reloads the user interface
        /// </summary>
        /// <param name="reloadInterface">Reload user interface</param>
        public void Reload(bool reloadInterface = false)
        {
            // Like Connect but on the existing link: it waits for the device status, then rereads
            // device info before comparing configurations.
            DR60Result result = DR60Result.Success;

            BackgroundWorker worker = new BackgroundWorker();

            this.StatusBarText = Util.Properties.Resources.Reading_device_info_please_wait;
            this.ProgressBarVisibility = true;
            this.EnableMenu = false;

            worker.DoWork += (s, args) =>
            {
                result = this.CheckConfigStatus();

                if (result == DR60Result.Success)
                {
                    result = EquipmentInfo.ReadInfo(Parameters.CommunicationConnection);
                }
            };

            worker.RunWorkerCompleted += (s, args) =>
            {
                this.StatusBarText = "DR60 Configurator";
                this.ProgressBarVisibility = false;
                this.EnableMenu = true;
                this.UpdateConnectedDevice();
                this.Mediator.NotifyColleagues(ViewModelMessages.HideProgressDialog, this);

                switch (result)
                {
                    // Success shows the "sent" message if the device configuration matches, then
                    // reapplies the network settings.
                    case DR60Result.Success:
                        this.CheckConfigurationSent(Util.Properties.Resources.Configuration_successfully_sent);
                        Parameters.SetActiveNetworkConfiguration();
                        break;
                    case DR60Result.ConfigurationFailed:
                    case DR60Result.DeviceNotReady:
                        this.ShowMessageMatchConfigNOK();
                        break;
                    default:
                        this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_read_info_from_device);
                        break;
                }

                if (reloadInterface)
                {
                    this.RaiseOpenFile();
                    this.RaiseDatasetUpdated();
                }
            };

            try
            {
                worker.RunWorkerAsync();
            }
            catch
            {
                this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
            }
        }

        /// <summary>
        /// Checks if files must be saved and ask to user to save or not.
        /// </summary>
        /// <returns>true or false, depending on answer of the user</returns>
        public bool? MustSave()
        {
            // Returns null when the user cancels or the save fails, true when saved, and false
            // when no save was needed or the user chose No.
            bool? result = null;
            if (Parameters.MustSave)
            {
                // Cancel is the default button, and closing the box also returns Cancel. Both
                // leave result null, meaning stop.
                System.Windows.MessageBoxResult dialogResult = System.Windows.MessageBox.Show(
                    Util.Properties.Resources.The_configuration_was_modified_Save_modification_now,
                    Util.Properties.Resources.Exit_Confirmation,
                    System.Windows.MessageBoxButton.YesNoCancel,
                    System.Windows.MessageBoxImage.Exclamation,
                    System.Windows.MessageBoxResult.Cancel);
                if (dialogResult == System.Windows.MessageBoxResult.Yes)
                {
                    bool saved = this.SaveFile();
                    result = saved ? true : (bool?)null;
                }
                else if (dialogResult == System.Windows.MessageBoxResult.No)
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Saves configuration changes
        /// </summary>
        /// <returns>Returns boolean whether the file was saved or not</returns>
        public bool SaveFile()
        {
            bool fileSaved = true;

            // IsSaved true means the configuration already has a file, so it is written in place.
            // Otherwise SaveFileAs asks for a path.
            if (this.IsSaved)
            {
                // Bad dataset references must be fixed before writing. If the user declines or the
                // update fails, nothing is saved and false is returned.
                if (this.ValidateDatasets() == DR60Result.InvalidDatasetReference)
                {
                    if (this.UpdateDatasets())
                    {
                        this.RaiseDatasetUpdated();
                    }
                    else
                    {
                        return false;
                    }
                }

                // The CID is written first, and its MD5 hash is then stored in each companion
                // file. This is the hash that Open later compares in order to accept or discard
                // those files.
                Parameters.ActiveConfiguration.SaveFile(Parameters.ActiveConfiguration.FileName, true);
                string hash = Components.Base.Util.Utility.GetMd5Hash(Parameters.ActiveConfiguration.FileName, true);
                Parameters.ActiveStructuredTextConfiguration.Save(Parameters.ActiveStructuredTextConfiguration.FileName, hash, true);
                Parameters.ActiveExternalReferences.Save(Parameters.ActiveExternalReferences.FileName, hash, true);
                Parameters.ActiveDNP3Config.Save(Parameters.ActiveDNP3Config.FileName, hash, true);
                Parameters.MustSave = false;
            }
            else
            {
                fileSaved = this.SaveFileAs();
            }

            return fileSaved;
        }

        /// <summary>
        /// Always opens a dialog to save the file
        /// </summary>
        /// <returns>Returns boolean whether the file was saved or not</returns>
        public bool SaveFileAs()
        {
            string documentName = string.Empty;
            string filePath = string.Empty;
            // The dialog starts at the current file's folder and name. An unsaved configuration
            // starts with configuration.cid in DEFAULT_CID_PATH.
            if (this.IsSaved)
            {
                documentName = Path.GetFileName(Parameters.ActiveConfiguration.FileName);
                filePath = Path.GetDirectoryName(Parameters.ActiveConfiguration.FileName);
            }
            else
            {
                documentName = Path.GetFileName("configuration.cid");
                filePath = Constants.DEFAULT_CID_PATH;
            }

            IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();

            string file = messageBoxService.SaveFileDialog(".cid", "CID Files |*.cid|All Files|*.*", documentName, filePath);
            // An empty or null path from the dialog returns false without touching the datasets or
            // any file.
            if (!string.IsNullOrEmpty(file))
            {
                if (this.ValidateDatasets() == DR60Result.InvalidDatasetReference)
                {
                    if (this.UpdateDatasets())
                    {
                        this.RaiseDatasetUpdated();
                    }
                    else
                    {
                        return false;
                    }
                }

                // Companion file names come from the newly chosen path, and IsSaved becomes true
                // afterwards so that later saves write in place.
                Parameters.ActiveConfiguration.SaveFile(file, true);
                string hash = Components.Base.Util.Utility.GetMd5Hash(Parameters.ActiveConfiguration.FileName, true);
                Parameters.ActiveStructuredTextConfiguration.Save(Extra.Utility.GetSTFileName(file), hash, true);
                Parameters.ActiveExternalReferences.Save(Extra.Utility.GetExtRefFileName(file), hash, true);
                Parameters.ActiveDNP3Config.Save(Components.DNP3.Util.Utilities.GetDNP3FileName(file), hash, true);
                Parameters.MustSave = false;
                this.IsSaved = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Close the app and launch the closing window event
        /// </summary>
        public bool? ClosingWindow()
        {
            // Only a null result, meaning cancel or a failed save, keeps the window open.
            bool? result = this.MustSave();

            // Cancel in the save prompt or a failed save keeps the window open; any other answer
            // closes it and drops the loaded configurations.
            if (!result.HasValue)
            {
                result = null;
                return result;
            }

            Parameters.MustSave = false;
            Parameters.DefaultConfiguration = null;
            Parameters.ActiveConfiguration = null;

            return true;
        }

        /// <summary>
        /// Checks the device and sends the current configuration
        /// </summary>
        /// <param name="logMessage">Message for historic control</param>
        /// <param name="checkConfigStatus">Whether the configuration status of the device is checked first</param>
        public void StartSendConfiguration(string logMessage, bool checkConfigStatus = true)
        {
            // Nothing happens when the active configuration has an empty file name. Note that this
            // method does not test ProcessRunning itself.
            if (Parameters.ActiveConfiguration.FileName != string.Empty)
            {
                DR60Result result = DR60Result.Success;

                BackgroundWorker worker = new BackgroundWorker();
                Parameters.ProcessRunning = true;
                this.StatusBarText = Util.Properties.Resources.Reading_device_info_please_wait;
                this.ProgressBarVisibility = true;
                this.EnableMenu = false;
                worker.DoWork += (s, args) =>
                {
                    // Each check runs only if every earlier one succeeded, so the first failure
                    // decides the result: datasets, connection, device status, device info, model,
                    // config version, identification.
                    result = this.ValidateDatasets();
                    if (result == DR60Result.Success)
                    {
                        // A monitoring-user connection, compared as lowercase "mon", is replaced
                        // because sending needs configuration rights.
                        if (Parameters.CommunicationConnection == null || !Parameters.IsConnected || Parameters.CommunicationConnection.User == "MON".ToLower())
                        {
                            result = ConfigurationTransfer.OpenConnection(true);
                        }
                    }

                    // checkConfigStatus is false only on the retry started after
                    // CheckConfigStatusFailed, which skips the device status command.
                    if (result == DR60Result.Success && checkConfigStatus)
                    {
                        result = ConfigurationStatus.Execute(Parameters.CommunicationConnection);
                    }

                    if (result == DR60Result.Success)
                    {
                        result = EquipmentInfo.ReadInfo(Parameters.CommunicationConnection);
                    }

                    if (result == DR60Result.Success)
                    {
                        result = this.CheckModel();
                    }

                    if (result == DR60Result.Success)
                    {
                        result = this.ValidateConfigVersion();
                    }

                    if (result == DR60Result.Success)
                    {
                        result = this.ValidateInfo();
                    }
                };

                worker.RunWorkerCompleted += (s, args) =>
                {
                    Identification identification = new Identification();
                    identification.Load();
                    // Computed before any overwrite: history removal is offered when the stored
                    // serial number is not blank and differs from the device's. For example,
                    // stored "A1" against device "B2" gives true, and a blank stored serial gives
                    // false.
                    bool overwriteHistory = !string.IsNullOrWhiteSpace(identification.SerialNumber) && identification.SerialNumber != EquipmentInfo.Serial;
                    string message = string.Format("{0}\n{1}", Util.Properties.Resources.Some_part_of_IED_information_does_not_match_with_current_configuration, Util.Properties.Resources.Do_you_want_to_overwrite_your_setting_and_send_it_to_device);
                    // An identification mismatch can be accepted. The device's model, serial,
                    // firmware and hardware revisions, plus the default vendor, then replace the
                    // stored values, and the send continues as Success.
                    if (result == DR60Result.CompareStatusNotReady && this.GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
                    {
                        identification.Model = EquipmentInfo.Cortec;
                        identification.SerialNumber = EquipmentInfo.Serial;
                        identification.FirmwareVersion = EquipmentInfo.FwRev;
                        identification.HardwareVersion = EquipmentInfo.HwRev;
                        identification.Vendor = Parameters.DefaultConfiguration.Vendor;
                        identification.Save();
                        this.RaiseIdentificationUpdated();
                        result = DR60Result.Success;
                    }

                    if (result == DR60Result.Success)
                    {
                        message = Components.LanguageResources.Properties.Resources.Remove_the_current_configuration_history;
                        // Asked only when the send will go ahead; answering Yes clears the history
                        // under the active configuration's header.
                        if (overwriteHistory && this.GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
                        {
                            ConfigurationHistoryManager.ClearHistory(Parameters.ActiveConfiguration.Header());
                        }
                    }

                    Parameters.ProcessRunning = false;
                    this.StatusBarText = "DR60 Configurator";
                    this.ProgressBarVisibility = false;
                    this.EnableMenu = true;

                    // Cleanup runs before this switch, so the SendConfiguration call below finds
                    // ProcessRunning false and is not blocked.
                    switch (result)
                    {
                        case DR60Result.Success:
                            this.SendConfiguration(logMessage, false);
                            break;
                        case DR60Result.AuthenticationFail:
                            this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                            this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Authentication_fail);
                            break;
                        case DR60Result.CommunicationPasswordExpired:
                            this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                            this.GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Util.Properties.Resources.An_established_connection_was_aborted_by_the_server, Util.Properties.Resources.Password_expired));
                            break;
                        case DR60Result.CommunicationFailed:
                            this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
                            this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_connect_to_device);
                            break;
                        case DR60Result.TransferConfigurationFail:
                            this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_send_configuration_to_device);
                            break;
                        case DR60Result.UnableToReadInfoFromDevice:
                            this.GetService<IMessageBoxService>().ShowInfoMessage($"{Util.Properties.Resources.Unable_to_send_configuration_to_device}\n{Util.Properties.Resources.Unable_to_read_info_from_device}");
                            break;
                        case DR60Result.ConfigurationVersionNotSupported:
                            this.GetService<IMessageBoxService>().ShowErrorMessage($"{Util.Properties.Resources.Unable_to_send_configuration_to_device}\n{Util.Properties.Resources.The_firmware_version_and_the_configuration_version_do_not_match}");
                            break;
                        case DR60Result.ConfigDifferent:
                            this.GetService<IMessageBoxService>().ShowErrorMessage($"{Util.Properties.Resources.Unable_to_send_configuration_to_device}\n{Util.Properties.Resources.The_equipment_model_is_different_from_the_current_configuration_model}");
                            break;
                        case DR60Result.InvalidDatasetReference:
                            // After the user agrees to fix the datasets, the send starts straight
                            // away with reloadInterface true so the views show the changed
                            // datasets. The remaining checks in the worker are not run for this
                            // path.
                            if (this.UpdateDatasets())
                            {
                                this.SendConfiguration(logMessage, true);
                            }
                            break;
                        case DR60Result.CompareStatusNotReady:
                            // The user declined to overwrite the identification, so nothing is
                            // sent and no further message is shown.
                            break;
                        case DR60Result.ConfigurationFailed:
                        case DR60Result.DeviceNotReady:
                            this.GetService<IMessageBoxService>().ShowErrorMessage($"{Util.Properties.Resources.The_equipment_is_not_ready}\n{Util.Properties.Resources.Please_wait_a_few_minutes_and_try_to_send_the_configuration_again}");
                            break;
                        case DR60Result.CheckConfigStatusFailed:
                            logger.Info("An unexpected error was detected on the equipment. The command 'sudo /bin/checkconfigstatus' returned the status 'ERROR'.");
                            message = $"{Util.Properties.Resources.An_unexpected_error_was_detected_on_the_equipment_however_this_configuration_will_be_sent}\n{Util.Properties.Resources.If_this_problem_persists_please_try_to_send_a_new_basic_configuration_to_recover_the_equipment}";
                            this.GetService<IMessageBoxService>().ShowInfoMessage(message);
                            // The run starts again without the status command, so this branch is
                            // not reached again through ConfigurationStatus.Execute.
                            this.StartSendConfiguration(logMessage, false);
                            break;
                        case DR60Result.ConfigurationFailedDueToInvalidFile:
                        case DR60Result.CommunicationDifferent:
                        default:
                            this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
                            break;
                    }
                };

                try
                {
                    worker.RunWorkerAsync();
                }
                catch
                {
                    this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.An_illegal_operation_was_performed_See_log_for_details);
                }
            }
        }

        /// <summary>
        /// Exports the current configuration as a PDF document
        /// </summary>
        public bool ExportConfigurationAsPDF()
        {
            IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();

            // The dialog defaults to configuration.pdf in TEMP_PATH. A cancelled dialog returns
            // false without calling the driver.
            string pdfLocation = messageBoxService.SaveFileDialog(".pdf", "PDF Files |*.pdf|All Files|*.*", "configuration.pdf", Constants.TEMP_PATH);
            bool pdfCreated = false;
            if (!string.IsNullOrEmpty(pdfLocation))
            {
                pdfCreated = Parameters.ActiveDriver.ExportConfigurationAsPDF(pdfLocation);
                if (!pdfCreated)
                {
                    messageBoxService.ShowErrorMessage("Unable_to_export_the_configuration_report");
                }
            }

            return pdfCreated;
        }

        #endregion //Public

        #region Private

        /// <summary>
        /// Set Previous IP Address from the connection
        /// </summary>
        private void SetPreviousIpAddress()
        {
            // Rollback after a failed switch: the link is announced as lost, the stored address
            // comes back for TCP/IP, and the status bar is refreshed.
            this.Mediator.NotifyColleagues(ViewModelMessages.DeviceHasDisconnected, this);
            if (Settings.Protocol == CommunicationProtocol.TCP_IP)
            {
                Settings.IpAddress = this.previousIpAddress;
            }

            this.UpdateConnectedDevice();
        }

        /// <summary>
        /// Check the configuration again several times until it fails or returns success
        /// </summary>
        private DR60Result CheckConfigStatus()
        {
            // Sleeps before each query, so even a ready device costs 2 seconds. With 35 attempts
            // the wait is at most about 70 seconds plus query time, and the last result is
            // returned whether or not it is Success.
            int attempts = 35;
            DR60Result result = DR60Result.DeviceNotReady;
            do
            {
                Thread.Sleep(2000);
                result = ConfigurationStatus.Execute(Parameters.CommunicationConnection);
                attempts--;
            }
            while (attempts != 0 && result != DR60Result.Success);

            return result;
        }

        /// <summary>
        /// When reconnecting is true, the message adds that the connection will be restored, which
        /// matches the rollback path in Connect.
        /// </summary>
        private void ShowMessageMatchConfigNOK(bool reconnecting = false)
        {
            string complement = reconnecting ? $"\n{Util.Properties.Resources.The_connection_will_be_restored}" : string.Empty;
            this.GetService<IMessageBoxService>().ShowErrorMessage($"{Util.Properties.Resources.The_sent_configuration_was_not_loaded_in_the_device}\n{Util.Properties.Resources.Please_try_to_send_again_or_receive_the_configuration_from_device}{complement}");
        }

        private void PrepareToSendConfiguration()
        {
            if (Parameters.ProcessRunning)
            {
                this.GetService<IMessageBoxService>().ShowInfoMessage($"{Util.Properties.Resources.Unable_to_send_configuration_to_device} {Util.Properties.Resources.There_are_some_process_in_running}");
                return;
            }

            if (!this.ValidateAuthentication())
            {
                return;
            }

            string message = string.Format("{0}\n{1}", Util.Properties.Resources.The_configuration_IP_address_is_different_from_the_IP_address_that_has_been_configured_to_connect_to_device, Util.Properties.Resources.Send_this_configuration);
            // The user is asked only when the configuration's network settings differ from the
            // connection address, and answering No stops the send.
            if (Parameters.NetworkConfigurationChanged() && this.GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.No)
            {
                return;
            }

            this.RaiseConfigurationHistoryManagement();
        }

        /// <summary>
        /// Generates the configuration report
        /// </summary>
        private void GenerateReport()
        {
            // A report job already running makes this a no-op.
            if (this.ReportWorker.IsBusy)
            {
                return;
            }

            // The default name is the last report's name if it still exists, otherwise the saved
            // file's name up to its first dot, otherwise "report". For example,
            // C:\cfg\relay.v2.cid gives "relay".
            Func<string> getFileName = new Func<string>(() => {
                return this.LastReportOutputFile == null || !this.LastReportOutputFile.Exists
                    ? !this.IsSaved ? "report" : Path.GetFileName(Parameters.ActiveConfiguration.FileName).Split('.')[0]
                    : this.LastReportOutputFile.Name;
            });
            // The default folder follows the same order: the last report's folder, then the saved
            // file's folder, then the user profile folder.
            Func<string> getPath = new Func<string>(() => {
                return this.LastReportOutputFile == null || !this.LastReportOutputFile.Directory.Exists
                    ? !this.IsSaved ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) : Path.GetDirectoryName(Parameters.ActiveConfiguration.FileName)
                    : this.LastReportOutputFile.Directory.FullName;
            });

            IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();
            string filePath = messageBoxService.SaveFileDialog("pdf", "PDF Files |*.pdf", getFileName.Invoke(), getPath.Invoke());

            if (filePath == string.Empty)
            {
                return;
            }

            // The job receives serialized copies of the SCL and structured-text data, together
            // with the driver's version and the device type.
            this.ReportWorker.Start(new ReportBackgroundWorker.StartData
                {
                    DeviceType = Device.Type.DR60,
                    DriverVersion = Parameters.ActiveDriver.ConfigVersion,
                    SCL = Parameters.ActiveConfiguration.Serialize(),
                    ST = Parameters.ActiveStructuredTextConfiguration.Serialize(),
                    OutputFilename = filePath
                });
        }

        /// <summary>
        /// Check if current user is allowed to send a configuration
        /// </summary>
        private bool ValidateAuthentication()
        {
            // A missing or monitoring user triggers the login dialog, with CFG requested.
            if (string.IsNullOrEmpty(Parameters.User) || Parameters.User == "MON")
            {
                this.RaiseOpenDialog(new object[] { WindowType.UserAuthentication, "CFG" });
            }

            // The check reads Parameters after the dialog request, so a login made through that
            // dialog counts. Only CFG or ADM with a non-empty password pass.
            return (Parameters.User == "CFG" || Parameters.User == "ADM") && !string.IsNullOrEmpty(Parameters.Password);
        }

        /// <summary>
        /// Restores the default configuration when a project file opening fails
        /// </summary>
        private bool RestoreDefaultConfiguration()
        {
            // Returns true when there is no active configuration or no driver for its version;
            // otherwise it returns what GenerateTemplate reports.
            bool result = true;

            if (Parameters.ActiveConfiguration != null)
            {
                // The part number and version come from the configuration still held as active, so
                // the template matches it.
                Parameters.SelectedPartNumber = Parameters.ActiveConfiguration.Model;
                Parameters.ConfigVersion = Parameters.ActiveConfiguration.ConfigVersion;

                IDriver driver = DriverConstructor.Create(Parameters.ConfigVersion);
                if (driver != null)
                {
                    Parameters.ActiveDriver = driver;
                    result = Parameters.ActiveDriver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, Parameters.SelectedPartNumber, Statistics.CreateTGSNStatisticsLogicalNodes);
                    Parameters.DefaultConfiguration = new Configuration(Parameters.SelectedICD);
                }
            }

            return result;
        }

        /// <summary>
        /// Handle device disconnected
        /// </summary>
        private void DeviceDisconnected()
        {
            // Order matters: the link is closed before colleagues are told to update, so they see
            // IsConnected false.
            this.Disconnect();
            this.Mediator.NotifyColleagues(ViewModelMessages.UpdateDeviceStatus, this);
            this.UpdateConnectedDevice();
        }

        /// <summary>
        /// Check if current configuration and equipment model are the same
        /// </summary>
        private DR60Result CheckModel()
        {
            // Models are compared after removing their last two fields on both sides, so only the
            // shared prefix has to match. A missing or empty configuration model gives
            // ConfigDifferent.
            return (Parameters.ActiveConfiguration != null &&
                    !string.IsNullOrEmpty(Parameters.ActiveConfiguration.Model) &&
                    Extra.Utility.GetCortecWithoutLastTwoFileds(Parameters.ActiveConfiguration.Model) == Extra.Utility.GetCortecWithoutLastTwoFileds(EquipmentInfo.Cortec))
                ? DR60Result.Success
                : DR60Result.ConfigDifferent;
        }

        /// <summary>
        /// Check firmware and configuration compatibility
        /// </summary>
        private DR60Result ValidateConfigVersion()
        {
            try
            {
                // Only the major parts of the two versions are compared, each parsed with the
                // invariant culture. A decimal version is first written in invariant form, for
                // example 2.1 becomes "2.1", and any parse failure counts as not supported.
                decimal configMajorVersion = decimal.Parse(
                    Extra.Utility.GetMajorVersion(Parameters.ActiveConfiguration.ConfigVersion.ToString(CultureInfo.InvariantCulture)),
                    NumberStyles.AllowDecimalPoint,
                    CultureInfo.InvariantCulture);
                decimal deviceMajorVersion = decimal.Parse(Extra.Utility.GetMajorVersion(EquipmentInfo.CfgVer), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                return deviceMajorVersion == configMajorVersion ? DR60Result.Success : DR60Result.ConfigurationVersionNotSupported;
            }
            catch
            {
                return DR60Result.ConfigurationVersionNotSupported;
            }
        }

        /// <summary>
        /// Check identification and current device information are the same
        /// </summary>
        private DR60Result ValidateInfo()
        {
            Identification identification = new Identification();
            identification.Load();
            // All five values must match exactly, including the vendor of the default
            // configuration. Any difference gives CompareStatusNotReady, which
            // StartSendConfiguration offers to overwrite.
            if (identification.SerialNumber != EquipmentInfo.Serial ||
                identification.FirmwareVersion != EquipmentInfo.FwRev ||
                identification.HardwareVersion != EquipmentInfo.HwRev ||
                identification.Model != EquipmentInfo.Cortec ||
                identification.Vendor != Parameters.DefaultConfiguration.Vendor)
            {
                return DR60Result.CompareStatusNotReady;
            }

            return DR60Result.Success;
        }

        /// <summary>
        /// Check the references of the datasets in the current configuration
        /// </summary>
        private DR60Result ValidateDatasets()
        {
            // Checks references from the BSE logical device against every device in the SCL and
            // stores the entries that need changing in datasetsToChange.
            if (!DatasetModel.ValidateDatasets(Parameters.ActiveConfiguration.GetLDevice("BSE"), SCLObjectManagerBase.GetAllDevices(Parameters.ActiveConfiguration.SCLObject), ref this.datasetsToChange, true))
            {
                return DR60Result.InvalidDatasetReference;
            }

            return DR60Result.Success;
        }

        /// <summary>
        /// Check if configuration was seccessfully sent
        /// </summary>
        private bool CheckConfigurationSent(string okMessage, bool reconnecting = false)
        {
            bool result = false;

            // Only a ConfigurationDifferent answer shows the "not loaded" message, which adds the
            // restore note when reconnecting is true. Any other failure reports that the
            // comparison could not be made.
            DR60Result matchResult = ConfigurationTransfer.MatchCfg(Parameters.CommunicationConnection);
            if (matchResult == DR60Result.Success)
            {
                this.GetService<IMessageBoxService>().ShowInfoMessage(okMessage);
                result = true;
            }
            else if (matchResult == DR60Result.ConfigurationDifferent)
            {
                this.ShowMessageMatchConfigNOK(reconnecting);
            }
            else
            {
                this.GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_compare_the_current_configuration_with_the_device_configuration);
            }

            return result;
        }

        /// <summary>
        /// Update dataset reference
        /// </summary>
        private bool UpdateDatasets()
        {
            string message = $"{Util.Properties.Resources.There_is_data_without_reference_in_datasets} {Util.Properties.Resources.See_log_for_details}\n{Util.Properties.Resources.Continuing_this_action_datasets_and_control_blocks_linked_will_be_updated_or_removed}\n{Util.Properties.Resources.Would_you_like_to_continue}";
            if (this.GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
            {
                // Runs only after the user agrees. A failed update shows an error, and both a
                // refusal and a failure return false, so callers cancel the save or send.
                bool result = DatasetModel.UpdateDatasets(this.datasetsToChange, "BSE", "PMU", Parameters.ActiveConfiguration.SCLObject);

                if (result)
                {
                    return true;
                }
                
                message = $"{Util.Properties.Resources.Unable_to_update_datasets}\n{Util.Properties.Resources.See_log_for_details}";
                this.GetService<IMessageBoxService>().ShowErrorMessage(message);
            }

            return false;
        }

        #endregion //Private

        #region Events Raisers
        /// <summary>
        /// Method to raise Open File Event
        /// </summary>
        protected void RaiseOpenFile()
        { 
           // Each raiser checks for subscribers first, because invoking an event with none
           // attached would throw NullReferenceException.
           if (this.OnOpenFile != null)
            {
                this.OnOpenFile(this, new EventArgs());
            }
        }

        /// <summary>
        /// Method to raise OnIdentificationUpdated Event
        /// </summary>
        protected void RaiseIdentificationUpdated()
        {
            if (this.OnIdentificationUpdated != null)
            {
                this.OnIdentificationUpdated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Method to raise OnConfigurationHistoryManager Event
        /// </summary>
        protected void RaiseConfigurationHistoryManagement()
        {
            if (this.OnConfigurationHistoryManager != null)
            {
                this.OnConfigurationHistoryManager(this, new EventArgs());
            }
        }

        /// <summary>
        /// Method to raise RaiseDatasetUpdated Event
        /// </summary>
        protected void RaiseDatasetUpdated()
        {
            if (this.OnDatasetUpdated != null)
            {
                this.OnDatasetUpdated(this, new EventArgs());
            }
        }
        #endregion //Events Raisers

        #endregion //Methods
    }
}
