/*
 * Guides the operator through replacing a device license file and then drives the whole update on
 * a background worker. After the operator confirms, Execute makes sure an "adm" session exists. It
 * then chains reading equipment info, ValidateLicense, MakeConfigurationBackup, sending the
 * license, UpdateConfiguration and a reboot, and each step runs only while the shared result is
 * still Ok. MakeConfigurationBackup stores the old configuration in fields, and
 * UpdateConfiguration later reads them. The completion handler turns the first failing result into
 * a message. On success it calls Connect(true), which polls for the rebooted equipment using the
 * password saved in the password field.
 */
using Commands;
using Components.Base.ViewModel;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60DriverBase;
using Drivers;
using Services;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Input;

namespace DR60Configurator.ViewModel
{
    public class LicenseUpdateViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Created lazily on first read of SelectFileCommand, so every later binding gets the same
        /// instance.
        /// </summary>
        private ICommand selectFileCommand;
        /// <summary>
        /// Configuration loaded from the backup CID file. MakeConfigurationBackup resets it and
        /// fills it in. UpdateConfiguration uses it as the source of settings carried into the new
        /// configuration.
        /// </summary>
        private Configuration oldConfiguration;
        private StructuredTextConfiguration oldLogicConfiguration;
        /// <summary>
        /// Driver created in UpdateConfiguration. The Execute completion handler reuses it to
        /// regenerate the template, and skips that step while it is still null.
        /// </summary>
        private IDriver driver;
        private bool enable;
        private string fileName;
        /// <summary>
        /// Copy of Parameters.Password taken after a successful update. Connect(true) puts it back
        /// if the parameters no longer hold the ADM credentials.
        /// </summary>
        private string password;

        public string LicenseFileLabel => Resources.License_File;

        public string SelectLabel => Resources.Select;

        public ICommand SelectFileCommand
        {
            get
            {
                if (selectFileCommand == null)
                {
                    selectFileCommand = new RelayCommand((param) => SelectFileClick());
                }
                return selectFileCommand;
            }
        }

        /// <summary>
        /// Mirrors FileName. The FileName setter raises change notifications for both properties,
        /// so the tooltip stays in step.
        /// </summary>
        public string FileNameToolTip => FileName;

        public bool Enable
        {
            get
            {
                return enable;
            }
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
            get
            {
                return fileName;
            }
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    RaisePropertyChanged("FileName");
                    RaisePropertyChanged("FileNameToolTip");
                }
            }
        }

        public LicenseUpdateViewModel()
        {
            // Starts enabled. Execute and Connect set this to false while their worker runs, and
            // set it back in the completion handlers.
            Enable = true;
        }

        private void SelectFileClick()
        {
            string filePath = GetService<IMessageBoxService>().OpenFileDialog(".dat", "License Files |*.dat|All Files|*.*");
            // An empty path from the dialog leaves the previously chosen FileName unchanged.
            if (filePath != string.Empty)
            {
                FileName = filePath;
            }
        }

        private void Execute()
        {
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Resources.Confirm_update, false) == MessageBoxResult.No)
            {
                return;
            }

            // Holds whether this run must open its own connection. It is captured by the worker
            // lambda, which then calls OpenConnection before anything else.
            bool openConnection = false;
            // An existing session is reused only if it is connected and its user equals
            // "ADM".ToLower(), that is "adm". Any other state raises the Connect dialog with ADM
            // preselected.
            if (Parameters.CommunicationConnection == null || Parameters.IsConnected == false || Parameters.CommunicationConnection.User != "ADM".ToLower())
            {
                RaiseOpenDialog(WindowType.Connect, "ADM");
                openConnection = true;
            }
            if (openConnection)
            {
                // After the dialog, the update goes ahead only if the parameters hold user "ADM"
                // and a non-empty password. Otherwise it stops before the UI is put into its busy
                // state.
                if (Parameters.User != "ADM" || string.IsNullOrEmpty(Parameters.Password))
                {
                    GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.Invalid_username_password}");
                    return;
                }
            }

            // Shared between the worker and the completion handler. RunWorkerCompleted runs only
            // after DoWork returns, so it sees the final value.
            DR60Result result = DR60Result.Ok;
            BackgroundWorker backgroundWorker = new BackgroundWorker();

            // Marks the UI as busy. The RunWorkerCompleted handler undoes each of these five
            // settings in the same order.
            Parameters.ProcessRunning = true;
            RaiseEditStarted();
            RaiseUpdateStatus(Resources.Updating_license_please_wait);
            ProgressBarVisibility = true;
            Enable = false;

            // Each stage runs only while result is Ok, so the first non-Ok code skips every later
            // stage and is the code reported. For example, a serial mismatch in ValidateLicense
            // means no backup, no license upload and no reboot.
            backgroundWorker.DoWork += (s, args) =>
            {
                if (openConnection)
                {
                    result = ConfigurationTransfer.OpenConnection(true);
                }

                if (result == DR60Result.Ok)
                {
                    // Sent before ReadInfo, once a connection is known to be open.
                    Mediator.NotifyColleagues(ViewModelMessages.ActiveConfigurationChanged, this);
                    result = EquipmentInfo.ReadInfo(Parameters.CommunicationConnection);
                }

                if (result == DR60Result.Ok)
                {
                    result = ValidateLicense();
                }

                if (result == DR60Result.Ok)
                {
                    // The backup comes before SendLicense, so the old configuration is already on
                    // disk and in oldConfiguration before the device changes.
                    result = MakeConfigurationBackup();
                }

                if (result == DR60Result.Ok)
                {
                    result = RunCommand.SendLicense(Parameters.CommunicationConnection, FileName);
                }

                if (result == DR60Result.Ok)
                {
                    result = UpdateConfiguration();
                }

                if (result == DR60Result.Ok)
                {
                    // The reboot's return value is not assigned. The result stays at whatever
                    // UpdateConfiguration returned.
                    RunCommand.RebootEquipment(Parameters.CommunicationConnection);
                }
            };

            backgroundWorker.RunWorkerCompleted += (s, args) =>
            {
                Parameters.ProcessRunning = false;
                RaiseEditEnded();
                RaiseUpdateStatus(Resources.Administrative_Tools);
                ProgressBarVisibility = false;
                Enable = true;

                // Calls GenerateTemplate again on the same default ICD path. This time it uses the
                // selected part number instead of the license-derived code that
                // UpdateConfiguration wrote there.
                if (Parameters.ActiveConfiguration != null && driver != null && Parameters.SelectedPartNumber != null)
                {
                    driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, Parameters.SelectedPartNumber, Statistics.CreateTGSNStatisticsLogicalNodes);
                }

                switch (result)
                {
                    case DR60Result.Ok:
                        // Saved here because Connect(true) may need to restore it while polling
                        // the rebooted equipment.
                        password = Parameters.Password;
                        Mediator.NotifyColleagues(ViewModelMessages.CommunicationChanged, this);
                        // Starts a second background worker that waits for the equipment to come
                        // back after the reboot.
                        Connect(true);
                        GetService<IMessageBoxService>().ShowInfoMessage($"{Resources.Updated_license_successfully} {Resources.The_equipment_is_being_started}\n{Resources.Backup_data_is_stored_in} {Constants.BACKUP_PATH}");
                        break;

                    case DR60Result.AuthenticationFailed:
                        Mediator.NotifyColleagues(ViewModelMessages.CommunicationChanged, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
                        break;

                    case DR60Result.PasswordExpired:
                        Mediator.NotifyColleagues(ViewModelMessages.CommunicationChanged, this);
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.An_established_connection_was_aborted_by_the_server}\n{Resources.Password_expired}");
                        break;

                    case DR60Result.FailConnection:
                        Mediator.NotifyColleagues(ViewModelMessages.CommunicationChanged, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
                        break;

                    case DR60Result.FailReadInfo:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.Unable_to_read_info_from_device}");
                        break;

                    case DR60Result.FailReadingFiles:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.Unable_to_read_data_from_license_file}");
                        break;

                    case DR60Result.FailDriver:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.This_software_version_is_not_compatible_with_current_firmware_version_installed}");
                        break;

                    case DR60Result.InvalidModel:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.Invalid_Model}");
                        break;

                    case DR60Result.InvalidSerialNumber:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.Invalid_Serial_Number}");
                        break;

                    case DR60Result.InvalidOperation:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.This_software_version_is_not_able_to_update_firmware}");
                        break;

                    case DR60Result.FailMakeBackup:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.Unable_to_backup_configuration}");
                        break;

                    case DR60Result.FailAuthentication:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.Unable_to_update_license}\n{Resources.The_configuration_file_is_invalid}");
                        break;

                    // FailSendConfig reaches this point only after SendLicense returned Ok. That
                    // is why the message reports the license as updated even though the
                    // configuration send failed.
                    case DR60Result.FailSendConfig:
                        GetService<IMessageBoxService>().ShowErrorMessage($"{Resources.License_updated}\n{Resources.However_it_was_not_possible_to_send_a_new_configuration_and_restart_the_equipment}");
                        break;

                    // Also covers the plain Fail that ValidateLicense returns when any exception
                    // occurs.
                    default:
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_update_license);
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
        /// Realiza a conexão com o equipamento após atualização da licença.
        /// </summary>
        private void Connect(bool reconecting = false)
        {
            DR60Result result = DR60Result.Ok;
            BackgroundWorker backgroundWorker = new BackgroundWorker();

            if (reconecting)
            {
                // Restores the ADM user and the saved password when the parameters hold anything
                // else, so the reconnect logs in with the credentials that just worked.
                if (Parameters.User != "ADM" || string.IsNullOrEmpty(Parameters.Password))
                {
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
                // Each attempt first waits 5000 ms, so the first try happens only after the reboot
                // request has had time to take effect. With 12 tries the wait is about 12 × 5 s.
                if (reconecting)
                {
                    int tries = 12;
                    do
                    { // ~60 segundos
                        System.Threading.Thread.Sleep(5000);
                        result = ConfigurationTransfer.OpenConnection(true);
                        tries--;
                        // The loop stops after the twelfth attempt whatever that attempt returned.
                        // That last result is what the completion handler reports.
                        if (tries == 0)
                        {
                            break;
                        }
                    } while (result != DR60Result.Ok);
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
                    case DR60Result.Ok:
                        Mediator.NotifyColleagues(ViewModelMessages.ActiveConfigurationChanged, this);
                        GetService<IMessageBoxService>().ShowInfoMessage(Resources.Connection_Successfull);
                        break;

                    case DR60Result.AuthenticationFailed:
                        Mediator.NotifyColleagues(ViewModelMessages.CommunicationChanged, this);
                        GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
                        break;

                    case DR60Result.FailReadInfo:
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

        private DR60Result ValidateLicense()
        {
            DR60Result result = DR60Result.Ok;
            try
            {
                // Loads the license file. LicenseManagement.Serial and LicenseManagement.Cortec,
                // used below, are read after this call.
                result = LicenseManagement.LoadInfo(FileName);
                if (result == DR60Result.Ok)
                {
                    // CfgVer is parsed with the invariant culture and only a decimal point
                    // allowed, so "1.5" becomes 1.5m whatever the PC's locale. A version with no
                    // matching driver gives FailDriver.
                    if (DriverConstructor.Create(decimal.Parse(EquipmentInfo.CfgVer, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture)) == null)
                    {
                        result = DR60Result.FailDriver;
                    }
                }

                if (result == DR60Result.Ok)
                {
                    if (LicenseManagement.Serial != EquipmentInfo.Serial)
                    {
                        result = DR60Result.InvalidSerialNumber;
                    }
                }

                if (result == DR60Result.Ok)
                {
                    // Only the first four characters are compared. For example, a license code
                    // starting "AB12" against an equipment code starting "AB13" gives
                    // InvalidModel, while any later differences are accepted. A code shorter than
                    // four characters throws, and the catch turns that into Fail.
                    int cortecBlockSize = 4;
                    string riCortec = LicenseManagement.Cortec.Substring(0, cortecBlockSize);
                    string eiCortec = EquipmentInfo.Cortec.Substring(0, cortecBlockSize);

                    if (riCortec != eiCortec)
                    {
                        result = DR60Result.InvalidModel;
                    }
                }
            }
            catch
            {
                result = DR60Result.Fail;
            }
            return result;
        }

        private DR60Result MakeConfigurationBackup()
        {
            DR60Result result = DR60Result.Ok;
            try
            {
                // The timestamp format is an underscore, day, month, four-digit year, another
                // underscore, then hour, minute and second. All four backup files therefore share
                // one base name and differ only in extension.
                string dateTime = DateTime.Now.ToString("_ddMMyyyy_HHmmss");
                string cidBackupFile = $"{Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + dateTime)}.cid";
                string stFileName = $"{Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + dateTime)}.st";
                string extRefFileName = $"{Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + dateTime)}.extref";
                string dnp3FileName = $"{Path.Combine(Constants.CID_BACKUP_PATH, "configuration" + dateTime)}.xml";

                // Cleared before the transfer so that a failed backup leaves no configuration from
                // an earlier run for UpdateConfiguration to reuse.
                oldConfiguration = null;
                oldLogicConfiguration = null;
                result = ConfigurationTransfer.MakeConfigurationBackup(cidBackupFile, stFileName, extRefFileName, dnp3FileName);
                if (result == DR60Result.Ok)
                {
                    // The logic file is loaded only when the CID file exists. Without a CID
                    // backup, oldConfiguration stays null and UpdateConfiguration sends nothing.
                    if (File.Exists(cidBackupFile))
                    {
                        oldConfiguration = new Configuration(cidBackupFile);
                        if (File.Exists(stFileName))
                        {
                            oldLogicConfiguration = new StructuredTextConfiguration(stFileName);
                        }
                    }
                }
            }
            catch
            {
                result = DR60Result.FailMakeBackup;
            }
            return result;
        }

        private DR60Result UpdateConfiguration()
        {
            DR60Result result = DR60Result.Ok;
            try
            {
                Configuration newConfiguration = null;
                // The created driver is stored in the field, where the Execute completion handler
                // reuses it.
                driver = DriverConstructor.Create(decimal.Parse(EquipmentInfo.CfgVer, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
                if (driver != null)
                {
                    // The new code takes the first 21 characters from the license code, two
                    // characters at index 21 from the equipment code, and the last two characters
                    // of the license code. For a 25-character license code, that is characters
                    // 0–20 from the license, 21–22 from the equipment and 23–24 from the license,
                    // again 25 characters.
                    int modelPartIndex = 21;
                    string modelPartEi = EquipmentInfo.Cortec.Substring(modelPartIndex, 2);
                    string remaingPartRi = LicenseManagement.Cortec.Substring(LicenseManagement.Cortec.Length - 2);
                    string cortec = $"{LicenseManagement.Cortec.Substring(0, modelPartIndex)}{modelPartEi}{remaingPartRi}";

                    // Writes the template to the default ICD path. The companion logic, ExtRef and
                    // DNP3 file names below are all derived from that same path.
                    driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, cortec, Statistics.CreateTGSNStatisticsLogicalNodes);

                    newConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
                }
                // If the driver could not be created or no CID backup was loaded, nothing is sent
                // and the result stays Ok.
                if (oldConfiguration != null && newConfiguration != null)
                {
                    string newLogicFileName = Utility.GetSTFileName(Constants.DEFAULT_ICD_FILE);
                    string newExtRefFileName = Utility.GetExtRefFileName(Constants.DEFAULT_ICD_FILE);
                    string newDNP3FileName = Components.DNP3.Util.Utilities.GetDNP3FileName(Constants.DEFAULT_ICD_FILE);
                    StructuredTextConfiguration newLogicConfiguration = new StructuredTextConfiguration(newLogicFileName);
                    Components.GOOSE.Model.ExternalReference newExtRef = new Components.GOOSE.Model.ExternalReference(newExtRefFileName);

                    Components.DNP3.Model.DNP3Configuration newDNP3FileConfiguration = new Components.DNP3.Model.DNP3Configuration(newDNP3FileName);

                    // Ethernet settings are carried over from the old configuration first, and
                    // then DriverUtility merges the old SCL content into the new one for the
                    // equipment's hardware and firmware revisions.
                    Model.Communication.SaveNewEthernet(oldConfiguration, newConfiguration);
                    newConfiguration.RemoveDaylightTimeDates();

                    DriverUtility.UpdateNewConfiguration(oldConfiguration.SCLObject, newConfiguration.SCLObject, EquipmentInfo.HwRev, EquipmentInfo.FwRev);

                    result = ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, driver, newConfiguration, newLogicConfiguration, newExtRef, newDNP3FileConfiguration, "Applied new license to IED.");
                    // Only the plain Fail is remapped. Any other non-Ok code from
                    // SendConfiguration is returned unchanged.
                    if (result == DR60Result.Fail)
                    {
                        result = DR60Result.FailSendConfig;
                    }

                }
            }
            catch
            {
                result = DR60Result.InvalidOperation;
            }
            return result;
        }

        protected override void OkClick()
        {
            // Rejects an empty name or a path that no longer exists before any confirmation or
            // connection work starts.
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage("Invalid File.");
                return;
            }

            Execute();
        }
    }
}
