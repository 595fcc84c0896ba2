/*
 * Runs a device firmware update in two background phases. In the first, Execute confirms with the
 * user, makes sure an ADM session exists, reads equipment info and unpacks the chosen .sfw or .fw
 * file into a timestamped temp folder, then compares the packaged version with the equipment's
 * version and asks about same-version, downgrade or unmigrated upgrade cases. In the second,
 * UpdateFirmware validates the package, backs up the log and the configuration, sends the
 * firmware, resends a configuration and reboots the equipment. Fields carry state from one phase
 * to the next: isSignedFw from FileName, driverBase and newConfiguration from
 * ValidateFirmwareVersion, the old configuration objects from MakeConfigurationBackup, and
 * fwVersion and password. After a successful update, Connect(true) keeps retrying the connection
 * while the equipment restarts. StartUpdateProcess and EndUpdateProcess bracket each phase.
 */
using Components.Base.ViewModel;
using Commands;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Input;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using System.Collections.Generic;
using Drivers;
using DR60DriverBase;
using Services;
using OpenSCL;
using IEC61850.SCL;
using Components.GOOSE.Model;
using Components.DNP3.Model;
using Components.DNP3.Util;
using DR60Configurator.Extra;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// The fields below are written inside BackgroundWorker DoWork handlers and read in later
    /// completion handlers or later phases. Each phase relies on the previous one having finished
    /// and stored its results first.
    /// </summary>
    public class FirmwareUpdateViewModel : ControlViewModelBase
    {
        #region Attributes

        /// <summary>
        /// Created lazily by the SelectFileCommand getter and reused on every later access.
        /// </summary>
        private ICommand selectFileCommand;

        /// <summary>
        /// Read back from the CID backup taken just before the firmware is sent. It stays null when
        /// that backup failed or produced no CID file, and UpdateConfiguration then sends nothing.
        /// </summary>
        private Configuration oldConfiguration;
        /// <summary>
        /// Parsed in ValidateFirmwareVersion from the default ICD template generated by the driver
        /// for the package's cfgver. Its ConfigVersion is compared with oldConfiguration's to
        /// choose between reuse, migration and a new default configuration.
        /// </summary>
        private Configuration newConfiguration;
        /// <summary>
        /// These companions of oldConfiguration are cleared before each backup. Each is loaded only
        /// when its .st, .extref or .xml backup file exists, so any of them may be null when sent.
        /// </summary>
        private StructuredTextConfiguration oldLogicConfiguration;
        private ExternalReference oldExternalReference;
        private DNP3Configuration oldDNP3Configuration; 

        /// <summary>
        /// Driver returned by DriverConstructor.Create for the cfgver found in the new package. It
        /// is set in ValidateFirmwareVersion and then used for migration, sending the configuration
        /// and regenerating the template after the update.
        /// </summary>
        private IDriver driverBase;

        private bool enable;

        /// <summary>
        /// Recomputed from the extension whenever FileName changes. It selects the extraction path,
        /// the format compatibility check and the signed flag passed to SendFirmware.
        /// </summary>
        private bool isSignedFw;

        private string fileName;

        /// <summary>
        /// Trimmed contents of the package's version file, stored only after every prompt was
        /// accepted. It is written into the configuration's permanent fields.
        /// </summary>
        private string fwVersion;

        /// <summary>
        /// Copy of Parameters.Password taken after a successful update, so that Connect(true) can
        /// restore the ADM credentials for the reconnect.
        /// </summary>
        private string password;

        /// <summary>
        /// Passed unchanged as the log message of every SendConfiguration call.
        /// </summary>
        private string logMessage = "Firmware updated.";

        #endregion

        #region Properties

        public string FirmwareFileLabel
        {
            get { return Resources.Firmware_File; }
        }

        public string SelectLabel
        {
            get { return Resources.Select; }
        }

        public ICommand SelectFileCommand
        {
            // The command ignores its parameter and always calls SelectFileClick.
            get
            {
                if (selectFileCommand == null)
                {
                    selectFileCommand = new RelayCommand(param => SelectFileClick());
                }
                return selectFileCommand;
            }
        }

        public string FileNameToolTip
        {
            get { return FileName; }
        }

        /// <summary>
        /// StartUpdateProcess and Connect set this to false before a worker starts, and their
        /// completion handlers set it back to true. A notification is raised only on a real change.
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set
            {
                if (enable != value)
                {
                    enable = value;
                    RaisePropertyChanged("Enable");
                }
            }
        }

        public string FileName
        {
            get { return fileName; }
            // Besides storing the path, the setter decides whether the firmware is signed. The
            // comparison is ordinal and case sensitive: "x.sfw" counts as signed, while "x.SFW",
            // "x.fw" and a null path do not. FileNameToolTip is notified too because it just
            // returns this value.
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    var extension = Path.GetExtension(fileName);
                    isSignedFw = extension == ".sfw";
                    RaisePropertyChanged("FileName");
                    RaisePropertyChanged("FileNameToolTip");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starts enabled so that a file can be chosen and the update started straight away.
        /// </summary>
        public FirmwareUpdateViewModel()
        {
            Enable = true;
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// A non-empty dialog result replaces FileName, which also recomputes isSignedFw. An empty
        /// return leaves the previous selection untouched.
        /// </summary>
        private void SelectFileClick()
        {
            var extensions = ".sfw|.fw";
            var ret = GetService<IMessageBoxService>().OpenFileDialog(extensions, "DR60 Signed Firmware Files |*.sfw|DR60 Firmware Files |*.fw|All Files|*.*");
            if (ret != string.Empty)
            {
                FileName = ret;
            }
        }

        /// <summary>
        /// First phase, entered from OkClick. The user confirms, credentials are checked, then a
        /// worker connects, reads equipment info and extracts the package. The completion handler
        /// runs the version checks that decide whether UpdateFirmware starts and with which force
        /// flags.
        /// </summary>
        private void Execute()
        {

            var confirmation = GetService<IMessageBoxService>().ShowQuestionMessage(Resources.Confirm_update, false);
            if (confirmation == MessageBoxResult.No)
                return;

            // Open connection
            bool openConnection = false;
            // A login dialog is raised when there is no connection, the connection is not open, or
            // its user differs from the lower-cased ADM name. openConnection then makes the worker
            // open a new connection with whatever the dialog left in Parameters.
            if (Parameters.CommunicationConnection == null || !Parameters.IsConnected || Parameters.CommunicationConnection.User != "ADM".ToLower())
            {
                RaiseOpenDialog(WindowType.LOGIN, "ADM");
                openConnection = true;
            }

            // Credentials are checked only after the dialog was shown; an existing matching
            // connection is reused as it is. A non-ADM user or an empty password stops here,
            // before any worker starts.
            if (openConnection)
            {
                // Check if login credentials are correct.
                if (Parameters.User != "ADM" || string.IsNullOrEmpty(Parameters.Password))
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.Invalid_username_password));
                    return;
                }
            }

            // Both handlers capture result and tmpDir. DoWork writes them on the worker thread,
            // and RunWorkerCompleted reads them after DoWork has returned.
            DR60Result result = DR60Result.OK;
            var backgroundWorker = new BackgroundWorker();
            var tmpDir = string.Empty;

            // Called before the worker starts. The matching EndUpdateProcess is the first call in
            // the completion handler, before any message box or follow-up phase.
            StartUpdateProcess();

            backgroundWorker.DoWork += (s, args) =>
            {
                if (openConnection)
                {
                    result = ConfigurationTransfer.OpenConnection(true);
                }

                // Each step runs only when the previous one returned OK, so the switch in the
                // completion handler reports the first failure code.
                if (result == DR60Result.OK)
                {
                    Mediator.NotifyColleagues(ViewModelMessages.REFRESH_USER, this);
                    result = EquipmentInfo.ReadInfo(Parameters.CommunicationConnection);
                    
                    if (result == DR60Result.OK)
                    {
                        // The folder name is "tmp" plus the current time in _ddMMyyyy_HHmmss form,
                        // so runs started in different seconds use different folders.
                        // ValidateFirmwareVersion deletes the folder in the second phase.
                        tmpDir = Path.Combine(Constants.TEMP_PATH, "tmp" + DateTime.Now.ToString("_ddMMyyyy_HHmmss"));
                        result = ExtractInstallerFile(tmpDir);
                    }
                }
            };

            // BackgroundWorker raises this on the synchronization context captured by
            // RunWorkerAsync. That is why all dialogs and the chained UpdateFirmware call live
            // here and not in DoWork.
            backgroundWorker.RunWorkerCompleted += (s, args) =>
            {
                var newMajor = 0;
                var forceDowngrade = false;
                var forceUpgrade = false;
                var newVersion = string.Empty;

                EndUpdateProcess();

                switch (result)
                {
                    case DR60Result.OK:

                        // The extracted package has "version" and "cfgver" files at the root of
                        // tmpDir. Utility.GetFirmwareVersion splits both version strings into
                        // integer major, minor, revision and rc entries.
                        newVersion = File.ReadAllText(Path.Combine(tmpDir, "version")).Trim();
                        var newVersionParameters = Utility.GetFirmwareVersion(newVersion);

                        newMajor = newVersionParameters["major"];
                        var newMinor = newVersionParameters["minor"];
                        var newRevision = newVersionParameters["revision"];
                        var newRc = newVersionParameters["rc"];

                        var currentVersion = EquipmentInfo.FwRev;
                        var currentVersionParameters = Utility.GetFirmwareVersion(currentVersion);

                        var currentMajor = currentVersionParameters["major"];
                        var currentMinor = currentVersionParameters["minor"];
                        var currentRevision = currentVersionParameters["revision"];
                        var currentRc = currentVersionParameters["rc"];
                        
                        // Firmware 2.5 or later only accepts signed .sfw files, and earlier
                        // firmware only accepts unsigned ones. For example, current 2.4 with an
                        // .sfw file is rejected, and so is current 3.0 with a .fw file.
                        if ( ((currentMajor > 2 || (currentMajor == 2 && currentMinor >= 5)) && !isSignedFw) || 
                             ((currentMajor < 2 || (currentMajor == 2 && currentMinor < 5)) && isSignedFw) )
                        {
                            var message = string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.The_firmware_file_format_chosen_is_not_compatible_with_the_equipment_current_firmware_version);
                            GetService<IMessageBoxService>().ShowErrorMessage(message);
                            result = DR60Result.ERROR;
                        }
                        else if (newMajor == currentMajor && newMinor == currentMinor && newRevision == currentRevision && newRc == currentRc)
                        {
                            var message = string.Format("{0}\n{1}", Resources.You_are_trying_to_do_a_upgrade_for_the_same_version, Resources.Would_you_like_to_continue);
                            var dialogResult = GetService<IMessageBoxService>().ShowQuestionMessage(message, false);

                            if (dialogResult == MessageBoxResult.No)
                            {
                                result = DR60Result.ERROR;
                            }
                        }
                        else if (newMajor < currentMajor ||
                                (newMajor == currentMajor && newMinor < currentMinor) ||
                                (newMajor == currentMajor && newMinor == currentMinor && newRevision < currentRevision) ||
                                (newMajor == currentMajor && newMinor == currentMinor && newRevision == currentRevision && newRc < currentRc))
                        {
                            // For a downgrade, the package's own cfgver must map to a driver in
                            // this software. If it does not, the update is refused. If it does,
                            // the user must accept that a default configuration replaces the
                            // current one, and forceDowngrade is then passed on to SendFirmware.
                            var version = Decimal.Parse(File.ReadAllText(Path.Combine(tmpDir, "cfgver")).Trim(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);

                            if (DriverConstructor.Create(version) == null)
                            {
                                var message = string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.You_are_trying_to_do_a_downgrade_for_a_version_not_compatible_with_this_software_version);
                                GetService<IMessageBoxService>().ShowErrorMessage(message);
                                result = DR60Result.ERROR;
                            }
                            else
                            {
                                var message = string.Format("{0}\n{1}\n{2}", Resources.You_are_trying_to_do_a_downgrade_and_no_backwards_migration_of_the_configuration_will_be_done, Resources.A_new_default_configuration_compatible_with_this_version_will_be_sent_to_the_equipment, Resources.Would_you_like_to_continue);
                                var dialogResult = GetService<IMessageBoxService>().ShowQuestionMessage(message, false);

                                if (dialogResult == MessageBoxResult.Yes)
                                {
                                    forceDowngrade = true;
                                }
                                else
                                {
                                    result = DR60Result.ERROR;
                                }
                            }
                        }
                        else
                        {
                            // For an upgrade, the check is whether this software still has a
                            // driver for the equipment's current cfgver. Without one, no migration
                            // is possible. Accepting sets forceUpgrade, which skips the firmware
                            // check in ValidateFirmwareVersion and selects the
                            // default-configuration branch of UpdateConfiguration when the config
                            // versions differ.
                            var version = Decimal.Parse(EquipmentInfo.CfgVer, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);

                            if (DriverConstructor.Create(version) == null)
                            {
                                var message = string.Format("{0}\n{1}\n{2}", Resources.You_are_trying_to_do_an_upgrade_and_no_migration_of_the_configuration_will_be_done, Resources.A_new_default_configuration_compatible_with_this_version_will_be_sent_to_the_equipment, Resources.Would_you_like_to_continue);
                                var dialogResult = GetService<IMessageBoxService>().ShowQuestionMessage(message, false);

                                if (dialogResult == MessageBoxResult.Yes)
                                {
                                    forceUpgrade = true;
                                }
                                else
                                {
                                    result = DR60Result.ERROR;
                                }
                            }
                        }

                        if (result == DR60Result.OK)
                        {
                            // fwVersion is assigned only after every check and prompt ended OK.
                            // UpdateFirmware then starts the second worker.
                            fwVersion = newVersion;
                            UpdateFirmware(tmpDir, newMajor, forceDowngrade, forceUpgrade);
                        }
                        break;

                    case DR60Result.ERROR_AUTHENTICATION:
                        // Connection-level failures tell the other view models that the session is
                        // gone. Read-info and extraction failures below keep the connection as it
                        // is.
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
                        break;

                    case DR60Result.ERROR_CONNECTION_ABORTED:
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.An_established_connection_was_aborted_by_the_server, Resources.Password_expired));
                        break;

                    case DR60Result.ERROR_CONNECTION_FAIL:
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
                        break;

                    case DR60Result.ERROR_READ_INFO:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.Unable_to_read_info_from_device));
                        break;
                    
                    case DR60Result.ERROR_FW_NOT_EXTRACTED:
                        // The extraction message is formatted with an argument chosen by
                        // isSignedFw.
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, string.Format(Resources.Unable_to_extract_the_firmware_file, isSignedFw ? ".sfw" : "sudo /bin/firmware_update {0}")));
                        break;
                    
                    default:
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_update_firmware);
                        break;
                }
            };

            try
            {
                // Any exception from starting the worker is reported with a generic message
                // instead of propagating.
                backgroundWorker.RunWorkerAsync();
            }
            catch
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_illegal_operation_was_performed_See_log_for_details);
            }
        }

        /// <summary>
        /// Second phase, started from the first phase's completion handler. The steps run in a
        /// fixed order: validate, log backup, configuration backup, send firmware, update
        /// configuration, reboot. The order means firmware is sent only after both backups
        /// succeeded, and a configuration is sent only after the firmware transfer returned OK.
        /// </summary>
        private void UpdateFirmware(string tmpDir, int newMajor, bool forceDowngrade, bool forceUpgrade)
        {
            DR60Result result = DR60Result.OK;
            var backgroundWorker = new BackgroundWorker();

            StartUpdateProcess();

            backgroundWorker.DoWork += (s2, args2) =>
            {
                // result starts as OK, so validation always runs. Later steps run only while the
                // chain is still OK.
                if (result == DR60Result.OK)
                {
                    result = ValidateFirmwareVersion(tmpDir, newMajor, forceUpgrade);
                }

                if (result == DR60Result.OK)
                {
                    // Only an exact OK lets the chain continue; any other value returned here,
                    // EMPTY_LOG included, ends the chain.
                    result = MakeLogBackup();
                }

                if (result == DR60Result.OK)
                {
                    result = MakeConfigurationBackup();
                }

                if (result == DR60Result.OK)
                {
                    result = RunCommand.SendFirmware(Parameters.CommunicationConnection, FileName, forceDowngrade, isSignedFw);
                }
              
                if (result == DR60Result.OK)
                {
                    // forceUpgrade reaches UpdateConfiguration, where it selects the new default
                    // configuration when the config versions differ.
                    result = UpdateConfiguration(forceUpgrade);
                }

                if (result == DR60Result.OK)
                {
                    // The reboot result is not checked. The chain's result is already OK at this
                    // point, so the success branch below runs whatever the reboot returns.
                    RunCommand.RebootEquipment(Parameters.CommunicationConnection);
                }
            };

            backgroundWorker.RunWorkerCompleted += (s, args) =>
            {
                EndUpdateProcess();

                // Runs for every outcome, success or failure. It rewrites DEFAULT_ICD_FILE for the
                // selected part number, replacing the template ValidateFirmwareVersion generated
                // from the Cortec built for the new major.
                if (Parameters.ActiveConfiguration != null && driverBase != null && Parameters.SelectedPartNumber != null)
                {
                    driverBase.GenerateTemplate(Constants.DEFAULT_ICD_FILE,
                                               Parameters.SelectedPartNumber, Statistics.CreateTGSNStatisticsLogicalNodes);
                }

                switch (result)
                {
                    case DR60Result.OK:
                        // The password is saved before the DISCONNECTED notification so that
                        // Connect(true) can put the ADM credentials back if Parameters no longer
                        // holds them.
                        password = Parameters.Password;
                    
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        // The equipment is rebooting at this point, so Connect(true) waits and
                        // retries instead of trying only once.
                        Connect(true);
                        GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0} {1}\n{2} {3}", Resources.Updated_firmware_successfully, Resources.The_equipment_is_being_started, Resources.Backup_data_is_stored_in, Constants.BACKUP_PATH));
                        break;

                    case DR60Result.ERROR_AUTHENTICATION:
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
                        break;

                    case DR60Result.ERROR_CONNECTION_ABORTED:
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.An_established_connection_was_aborted_by_the_server, Resources.Password_expired));
                        break;

                    case DR60Result.ERROR_CONNECTION_FAIL:
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
                        break;

                    case DR60Result.ERROR_WRONG_EQUIPMENT_MODEL:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.The_equipment_model_is_different_than_the_one_currently_installed));
                        break;

                    case DR60Result.ERROR_UNSUPPORTED_SOFTWARE_VERSION:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.This_software_version_is_not_able_to_update_firmware));
                        break;

                    case DR60Result.ERROR_UNSUPPORTED_FIRMWARE_VERSION:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.This_software_version_is_not_compatible_with_current_firmware_version_installed));
                        break;

                    case DR60Result.ERROR_INVALID_CFG:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.The_configuration_file_is_invalid));
                        break;

                    case DR60Result.ERROR_BACKUP_CFG:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.Unable_to_backup_configuration));
                        break;

                    case DR60Result.ERROR_BACKUP_LOG:
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Unable_to_update_firmware, Resources.Unable_to_backup_log));
                        break;

                    case DR60Result.ERROR_WRITING_FILE:
                        // ERROR_WRITING_FILE is produced only by UpdateConfiguration, after the
                        // firmware was already sent. That is why this message reports the firmware
                        // as updated.
                        GetService<IMessageBoxService>().ShowErrorMessage(string.Format("{0}\n{1}", Resources.Firmware_updated, Resources.However_it_was_not_possible_to_send_a_new_configuration_and_restart_the_equipment));
                        break;

                    default:
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_update_firmware);
                        break;
                }
            };

            try
            {
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // A failure to start the worker is rethrown as a plain Exception with the same
                // message, propagating to the caller.
                throw new Exception(ex.Message);
            }
        }

        private void StartUpdateProcess()
        {
            // Marks a process as running, notifies edit start, shows the update status with a
            // progress bar and disables the view. EndUpdateProcess undoes each of these, in the
            // same order.
            Parameters.ProcessRunning = true;
            RaiseEditStarted();
            RaiseUpdateStatus(Resources.Updating_firmware_please_wait);
            ProgressBarVisibility = true;
            Enable = false;
        }

        private void EndUpdateProcess()
        {
            // This must run before the next phase's StartUpdateProcess, as the completion handlers
            // do, or the view would be re-enabled in the middle of the second phase.
            Parameters.ProcessRunning = false;
            RaiseEditEnded();
            RaiseUpdateStatus(Resources.Administrative_Tools);
            ProgressBarVisibility = false;
            Enable = true;
        }

        /// <summary>
        /// Opens a connection on a worker. With reconecting true, it first restores the ADM
        /// credentials and then polls while the equipment restarts. Status, progress and Enable are
        /// handled inline, the same way StartUpdateProcess and EndUpdateProcess handle them.
        /// </summary>
        private void Connect(bool reconecting = false)
        {
            var result = DR60Result.OK;
            var backgroundWorker = new BackgroundWorker();

            if (reconecting)
            {
                // When the current user is not ADM or the password is empty, the user becomes ADM
                // and the password comes from the password field saved after the update.
                if (Parameters.User != "ADM" || string.IsNullOrEmpty(Parameters.Password))
                {
                    // Try to use the ADM credentials used to authentication to download the firmware update
                    Parameters.User = "ADM";
                    Parameters.Password = password;
                }
            }

            Parameters.ProcessRunning = true;
            RaiseEditStarted();
            RaiseUpdateStatus(Resources.Connecting_to_device_please_wait);
            ProgressBarVisibility = true;
            Enable = false;

            backgroundWorker.DoWork += (s, args) =>
            {
                if (reconecting)
                {
                    // Each attempt is preceded by a 5-second sleep. retries goes 12, 11, ... and
                    // reaches 0 after the twelfth failed attempt, so there are at most 12 attempts
                    // and about 60 seconds of waiting. The last result is what the completion
                    // handler reports.
                    var retries = 12;
                    do
                    {
                        Thread.Sleep(5000); // Wait 5 seconds to try to connect again

                        // Always try to open connection
                        result = ConfigurationTransfer.OpenConnection(true);

                        retries--;
                        if (retries == 0)
                        {
                            break;
                        }
                    } while (result != DR60Result.OK);
                }
                else
                {
                    result = ConfigurationTransfer.OpenConnection(true);
                }
            };

            backgroundWorker.RunWorkerCompleted += (s, args) =>
            {
                Parameters.ProcessRunning = false;
                RaiseEditEnded();
                RaiseUpdateStatus(Resources.Administrative_Tools);
                ProgressBarVisibility = false;
                Enable = true;
                switch (result)
                {
                    case DR60Result.OK:
                        Mediator.NotifyColleagues(ViewModelMessages.REFRESH_USER, this);
                        GetService<IMessageBoxService>().ShowInfoMessage(Resources.Connection_Successfull);
                        break;

                    case DR60Result.ERROR_AUTHENTICATION:
                        Mediator.NotifyColleagues(ViewModelMessages.DISCONNECTED, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
                        break;

                    case DR60Result.ERROR_READ_INFO:
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_read_info_from_device);
                        break;

                    default:
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
                        break;
                }
            };

            try
            {
                backgroundWorker.RunWorkerAsync();
            }
            catch
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_illegal_operation_was_performed_See_log_for_details);
            }
        }

        /// <summary>
        /// Creates tmpDir and unpacks the chosen file into it, using the signed path for .sfw and a
        /// plain tar extraction otherwise. Exceptions thrown here become ERROR_FW_NOT_EXTRACTED.
        /// Decompress catches its own exceptions and returns ERROR, which the first phase reports
        /// with the generic message.
        /// </summary>
        private DR60Result ExtractInstallerFile(string tmpDir)
        {
            var result = DR60Result.OK;

            try
            {
                Directory.CreateDirectory(tmpDir);
                
                if (isSignedFw)
                {
                    result = Decompress(tmpDir);
                }
                else
                {
                    result = Utility.ExtractTar(FileName, tmpDir) ? DR60Result.OK : DR60Result.ERROR_FW_NOT_EXTRACTED;
                }
            }
            catch
            {
                result = DR60Result.ERROR_FW_NOT_EXTRACTED;
            }

            return result;
        }

        private DR60Result Decompress(string tmpDir)
        {
            try
            {
                Directory.CreateDirectory(tmpDir);

                // A random name inside tmpDir holds the decompressed archive, so it cannot clash
                // with the files extracted next to it.
                var temporaryPath = Path.Combine(tmpDir, Path.GetRandomFileName() + ".tar.gz");
                var installerFile = Path.Combine(tmpDir, "firmware.fw");

                // Three nested steps must all succeed: gunzip the .sfw into the .tar.gz, untar it
                // into tmpDir, which must yield firmware.fw, then untar firmware.fw into the same
                // folder. The version, cfgver and model files used later come out of these steps.
                if (Utility.DecompressGZip(fileName, temporaryPath))
                {
                    if (Utility.ExtractTar(temporaryPath, tmpDir))
                    {
                        if (Utility.ExtractTar(installerFile, tmpDir))
                        {
                            return DR60Result.OK;
                        }
                    }
                }

                return DR60Result.ERROR_FW_NOT_EXTRACTED;
            }
            catch
            {
                return DR60Result.ERROR;
            }
        }

        /// <summary>
        /// Checks the extracted package against the equipment and this software, and stores
        /// driverBase and newConfiguration for UpdateConfiguration. tmpDir is deleted before
        /// returning, whatever the outcome.
        /// </summary>
        private DR60Result ValidateFirmwareVersion(string tmpDir, int newMajor, bool forceUpgrade = false)
        {
            var result = DR60Result.OK;
            try
            {
                if (Directory.Exists(tmpDir))
                {
                    var model = File.ReadAllText(Path.Combine(tmpDir, "model")).Trim();

                    // The package's model must equal the first four characters of the equipment's
                    // Cortec, compared without regard to case. A Cortec shorter than four
                    // characters throws and ends as ERROR.
                    if (model.ToUpper() != EquipmentInfo.Cortec.Substring(0, 4).ToUpper())
                    {
                        result = DR60Result.ERROR_WRONG_EQUIPMENT_MODEL;
                    }

                    if (result == DR60Result.OK)
                    {
                        var currentConfigVersion = File.ReadAllText(Path.Combine(tmpDir, "cfgver")).Trim();
                        // AllowDecimalPoint with the invariant culture accepts "1.3". A comma
                        // decimal or a sign throws, and the catch turns that into ERROR.
                        var currentVersion = Decimal.Parse(currentConfigVersion, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);

                        driverBase = DriverConstructor.Create(currentVersion);
                        if (driverBase != null)
                        {
                            // Build the Cortec to compare in Constants.DEFAULT_ICD_FILE
                            var index = 21;

                            // The Cortec used for the template keeps the first 21 characters,
                            // replaces what follows with newMajor as at least two digits, and
                            // keeps the last two characters. For example, newMajor 3 gives "03"
                            // and 12 gives "12". A Cortec shorter than 21 characters throws.
                            var finalCortec = EquipmentInfo.Cortec.Substring(EquipmentInfo.Cortec.Length - 2);
                            var cortecToCompaire = string.Format("{0}{1,0:D2}{2}", 
                                EquipmentInfo.Cortec.Substring(0, index),
                                newMajor,
                                finalCortec);

                            driverBase.GenerateTemplate(Constants.DEFAULT_ICD_FILE,
                                              cortecToCompaire,
                                              Statistics.CreateTGSNStatisticsLogicalNodes);

                            // The generated template is parsed back as the configuration the new
                            // firmware expects.
                            newConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
                        }

                        // Check software version
                        if (driverBase == null || newConfiguration == null)
                        {
                            result = DR60Result.ERROR_UNSUPPORTED_SOFTWARE_VERSION;
                        }
                        // Check firmware version
                        else if (DriverConstructor.Create(Decimal.Parse(EquipmentInfo.CfgVer, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture)) == null && !forceUpgrade)
                        {
                            // Without a driver for the equipment's current cfgver, the existing
                            // configuration cannot be read for migration. The update is refused
                            // here unless the user already accepted forceUpgrade.
                            result = DR60Result.ERROR_UNSUPPORTED_FIRMWARE_VERSION;
                        }
                    }
                }
                else
                {
                    result = DR60Result.ERROR;
                }
            }
            catch
            {
                result = DR60Result.ERROR;
            }

            // Cleanup happens on every path, including errors. This is also why the first phase
            // must read the version and cfgver files before this method runs.
            if (Directory.Exists(tmpDir))
            {
                Directory.Delete(tmpDir, true);
            }

            return result;
        }

        /// <summary>
        /// Lists the log directory on the device, reads all records and saves them to a timestamped
        /// text file under LOG_BACKUP_PATH. Only OK and EMPTY_LOG are returned as they are; every
        /// other outcome becomes ERROR_BACKUP_LOG.
        /// </summary>
        private DR60Result MakeLogBackup()
        {
            var result = DR60Result.OK;

            try
            {
                var txtMessage = string.Empty;
                // The listing only acts as a precondition: its output text is not used, and any
                // non-OK result skips reading the records.
                result = RunCommand.Execute(Parameters.CommunicationConnection, string.Format("{0} {1}", Constants._LIST_DIRECTORY, Constants.LOG_FILE_PATH), ref txtMessage);

                if (result == DR60Result.OK)
                {
                    var records = new List<LogObject>();

                    result = Log.ReadLogRecords(Parameters.CommunicationConnection, ref records);

                    // ERROR_SIZE still saves whatever records were read. A failed save turns into
                    // ERROR, and the switch below then turns that into ERROR_BACKUP_LOG.
                    if (result == DR60Result.OK || result == DR60Result.ERROR_SIZE)
                    {
                        if (!Directory.Exists(Constants.LOG_BACKUP_PATH))
                        {
                            Directory.CreateDirectory(Constants.LOG_BACKUP_PATH);
                        }

                        result = Log.SaveLogFile(string.Format("{0}{1}", Path.Combine(Constants.LOG_BACKUP_PATH, Constants.LOG_FILE + DateTime.Now.ToString("_ddMMyyyy_HHmmss")), Constants.TXT_EXTENSION), records) ? DR60Result.OK : DR60Result.ERROR;
                    }
                }
            }
            catch
            {
                result = DR60Result.ERROR_BACKUP_LOG;
            }

            switch (result)
            {
                case DR60Result.OK:
                case DR60Result.EMPTY_LOG:
                    break;
                default:
                    result = DR60Result.ERROR_BACKUP_LOG;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Fetches the device's configuration into four backup files sharing one timestamped base
        /// name and loads them into the old configuration fields. Any exception becomes
        /// ERROR_BACKUP_CFG.
        /// </summary>
        private DR60Result MakeConfigurationBackup()
        {
            var result = DR60Result.OK;

            try
            {
                // One timestamp is computed once and reused for the .cid, .st, .extref and .xml
                // files, so the four files of one backup can be matched by name.
                var backupName = DateTime.Now.ToString("_ddMMyyyy_HHmmss");
                var cidFilePath = string.Format("{0}.cid", Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + backupName));
                var stFilePath = string.Format("{0}.st", Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + backupName));
                var extRefFilePath = string.Format("{0}.extref", Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + backupName));
                var dnp3FilePath = string.Format("{0}.xml", Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + backupName));

                // Clearing the fields first means a failed or partial backup cannot leave objects
                // from an earlier run behind for UpdateConfiguration.
                oldConfiguration = null;
                oldLogicConfiguration = null;
                oldExternalReference = null;
                oldDNP3Configuration = null;
                result = ConfigurationTransfer.MakeConfigurationBackup(cidFilePath, stFilePath, extRefFilePath, dnp3FilePath);

                // If exists old cid file, read the configuration to set the attributes
                if (result == DR60Result.OK && File.Exists(cidFilePath))
                {
                    // The companion files are loaded only after a CID file was written, and each
                    // one only if it exists.
                    oldConfiguration = new Configuration(cidFilePath);

                    if (File.Exists(stFilePath))
                    {
                        oldLogicConfiguration = new StructuredTextConfiguration(stFilePath);
                    }

                    if (File.Exists(extRefFilePath))
                    {
                        oldExternalReference = new ExternalReference(extRefFilePath);
                    }

                    if (File.Exists(dnp3FilePath))
                    {
                        oldDNP3Configuration = new DNP3Configuration(dnp3FilePath);
                    }
                }
            }
            catch
            {
                result = DR60Result.ERROR_BACKUP_CFG;
            }

            return result;
        }

        /// <summary>
        /// Chooses how the configuration is sent after the firmware transfer by comparing the new
        /// template's ConfigVersion with the backup's. For example, old 1.0 and new 1.2 sends the
        /// new default configuration, while old 1.1 and new 1.2 without forceUpgrade migrates the
        /// old one.
        /// </summary>
        private DR60Result UpdateConfiguration(bool forceUpgrade)
        {
            var result = DR60Result.OK;

            try
            {
                // When either configuration is missing, nothing is sent and OK is returned, so the
                // chain goes straight on to the reboot.
                if (oldConfiguration != null && newConfiguration != null)
                {
                    // With equal versions, the backed-up configuration is reused as is, after its
                    // permanent fields are refreshed with the hardware revision and the new
                    // fwVersion.
                    if (newConfiguration.ConfigVersion == oldConfiguration.ConfigVersion)
                    {
                        // Update the new configuration file with the user's equipment specific permanent informations 
                        DriverUtility.UpdateNewConfiguration(null,
                                                       oldConfiguration.SCLObject,
                                                       EquipmentInfo.HwRev,
                                                       fwVersion);

                        result = ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, driverBase,
                                                                oldConfiguration,
                                                                oldLogicConfiguration,
                                                                oldExternalReference,
                                                                oldDNP3Configuration,
                                                                logMessage);
                    }
                    else if (newConfiguration.ConfigVersion < oldConfiguration.ConfigVersion)
                    {
                        // Downgrade
                        result = SendNewDefaultConfiguration();
                    }
                    else if (oldConfiguration.ConfigVersion == 1.0m || forceUpgrade == true)
                    {
                        // Upgrade but no migration has to be done. Send new default configuration file
                        result = SendNewDefaultConfiguration();
                    }
                    else
                    {
                        // The driver chosen for the new cfgver migrates the old SCL in place to
                        // the new version, so the old configuration is the one sent.
                        driverBase.SaveNewConfiguration(oldConfiguration.SCLObject,
                                                       newConfiguration.SCLObject,
                                                       EquipmentInfo.HwRev,
                                                       fwVersion,
                                                       oldExternalReference);
                        
                        result = ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, driverBase,
                                                                oldConfiguration,
                                                                oldLogicConfiguration,
                                                                oldExternalReference,
                                                                oldDNP3Configuration,
                                                                logMessage);
                    }

                    // A plain ERROR from sending becomes ERROR_WRITING_FILE, which the completion
                    // handler reports as firmware updated but configuration not sent. Other
                    // failure codes pass through unchanged.
                    if (result == DR60Result.ERROR)
                    {
                        result = DR60Result.ERROR_WRITING_FILE;
                    }
                }
            }
            catch
            {
                // Any exception in the migration or sending is reported as an unsupported software
                // version.
                result = DR60Result.ERROR_UNSUPPORTED_SOFTWARE_VERSION;
            }

            return result;
        }

        /// <summary>
        /// Sends the template that ValidateFirmwareVersion generated, together with companion .st,
        /// .extref and DNP3 files whose names are derived from DEFAULT_ICD_FILE. It carries over
        /// Ethernet settings and permanent fields from the old configuration. oldConfiguration and
        /// newConfiguration must both be non-null, which UpdateConfiguration checks before calling.
        /// </summary>
        private DR60Result SendNewDefaultConfiguration()
        {
            var newStFilePath = Utility.GetSTFileName(Constants.DEFAULT_ICD_FILE);
            var newExtRefFilePath = Utility.GetExtRefFileName(Constants.DEFAULT_ICD_FILE);
            var newDnp3FilePath = Utilities.GetDNP3FileName(Constants.DEFAULT_ICD_FILE);

            var logicConfiguration = new StructuredTextConfiguration(newStFilePath);
            var externalReference = new ExternalReference(newExtRefFilePath);
            var dnp3Configuration = new DNP3Configuration(newDnp3FilePath);

            // Save communication parameters in configuration.
            Communication.SaveNewEthernet(oldConfiguration, newConfiguration);

            // Remove daylight saving time parameters
            newConfiguration.RemoveDaylightTimeDates();

            // Merge old cid and new cid files to update some permanent fields
            DriverUtility.UpdateNewConfiguration(oldConfiguration.SCLObject, newConfiguration.SCLObject, EquipmentInfo.HwRev, fwVersion);

            // Unlike the other branches, this sends the new configuration objects. The backed-up
            // logic, external-reference and DNP3 files are not used here.
            return ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, driverBase, newConfiguration, logicConfiguration, externalReference, dnp3Configuration, logMessage);
        }

        /// <summary>
        /// Entry point for starting the update: the chosen path must name an existing file before
        /// anything is confirmed or sent to the device.
        /// </summary>
        protected override void OkClick()
        {
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage("Invalid File.");
                return;
            }
            
            Execute();
        }

        #endregion

    }

}
