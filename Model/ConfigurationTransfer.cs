/*
 * Moves configurations between this program and the device over SSH or a serial Kermit link. The
 * link is held in Parameters.CommunicationConnection, which OpenConnection opens and
 * MakeConfigurationBackup uses directly. ReceiveConfiguration, SendConfiguration and MatchCfg take
 * a connection and need it already connected. All of them work through fixed file names in
 * Constants.TEMP_PATH, so a receive replaces whatever a previous send wrote there, and a backup
 * copies the freshly received temp files to the paths its caller gives. The transfer methods
 * report through a DR60Result and catch their own exceptions.
 */
using Components.ConfigurationHistory.Model;
using Components.DNP3.Model;
using Components.GOOSE.Model;
using Components.LanguageResources.Properties;
using Connections.Base;
using Connections.Kermit;
using Connections.SSHNet;
using DR60Configurator.Connections;
using DR60Configurator.Extra;
using DR60Configurator.Util;
using DR60DriverBase;
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;
using System.IO;

namespace DR60Configurator.Model
{
    public class ConfigurationTransfer
    {
        #region Fields
        private static readonly Logger logger = LogManager.GetLogger("Model.ConfigurationTransfer");
        #endregion Fields

        #region Methods
        /// <summary>
        /// readInfo set to false skips reading equipment information after a successful connect.
        /// </summary>
        public static DR60Result OpenConnection(bool readInfo = true)
        {
            // Starts as a communication error, so any path that never assigns a result, or throws,
            // reports that.
            DR60Result connectResult = DR60Result.COMUNICATION_ERROR;

            try
            {
                // If there isn't a temporary directory, create one
                if (!Directory.Exists(Constants.TEMP_PATH))
                {
                    Directory.CreateDirectory(Constants.TEMP_PATH);
                }

                CommunicationProtocol protocol = Settings.Protocol;
                // Works out which device address to use; the chosen one is stored in Settings so
                // later calls use the address that answered.
                string ipAddress = GetIpAddress();

                Settings.IpAddress = ipAddress;

                // An open connection is closed first because the new one replaces it in
                // Parameters.
                if (Parameters.CommunicationConnection != null && Parameters.CommunicationConnection.IsConnected)
                {
                    Parameters.CommunicationConnection.Disconnect();
                }

                // The user name is lower-cased, and a null user becomes an empty string.
                string user = Parameters.User != null ? Parameters.User.ToLower() : string.Empty;

                if (protocol == CommunicationProtocol.SSH)
                {
                    Parameters.CommunicationConnection = new SSHNetConnection(ipAddress, user, Parameters.Password);
                    connectResult = (DR60Result)Parameters.CommunicationConnection.Connect(false);
                }
                else
                {
                    // On the serial path, ConnectSerial logs in first, and only when that returns
                    // OK is the KermitConnection built. An empty port gives 0. Speed, data bits
                    // and stop bits go through Parse, so text that is not a number throws and ends
                    // as COMUNICATION_ERROR.
                    connectResult = KermitConnections.ConnectSerial(user, Parameters.Password);
                    if (connectResult == DR60Result.OK)
                    {
                        Parameters.CommunicationConnection = new KermitConnection(!string.IsNullOrEmpty(Settings.Port) ? Convert.ToInt32(Settings.Port) : 0, string.Empty, string.Empty,
                                                            uint.Parse(Settings.Speed), int.Parse(Settings.DataBits), Constants.Parity[Settings.Parity], int.Parse(Settings.StopBits));
                        connectResult = (DR60Result)Parameters.CommunicationConnection.Connect(false);
                        Parameters.CommunicationConnection.User = user;
                    }
                }

                // Set from the connect outcome before equipment info is read, so a failed ReadInfo
                // returns its error while IsConnected stays true.
                Parameters.IsConnected = connectResult == DR60Result.OK;

                if (connectResult == DR60Result.OK)
                {
                    if (readInfo)
                    {
                        connectResult = EquipmentInfo.ReadInfo(Parameters.CommunicationConnection);
                    }
                }
                else
                {
                    // Login failures keep their own codes; every other failure becomes
                    // DEVICE_NOT_FOUND, so callers can tell a bad login from an unreachable
                    // device.
                    if (connectResult != DR60Result.USER_NOT_FOUND && connectResult != DR60Result.INVALID_PASSWORD)
                    {
                        connectResult = DR60Result.DEVICE_NOT_FOUND;
                    }
                }
            }
            catch
            {
                connectResult = DR60Result.COMUNICATION_ERROR;
            }

            return connectResult;
        }

        /// <summary>
        /// Receives cfg.tar from the device and splits it into the four local temp files. Each step
        /// runs only when the one before returned OK.
        /// </summary>
        public static DR60Result ReceiveConfiguration(IConnection connection)
        {
            DR60Result result = DR60Result.COMUNICATION_ERROR;

            try
            {
                if (connection != null && connection.IsConnected)
                {
                    string cfgFile = Path.Combine(Constants.TEMP_PATH, "configuration.cid");
                    string structuredTextFile = Path.Combine(Constants.TEMP_PATH, "configuration.st");
                    string externalReferencesFile = Path.Combine(Constants.TEMP_PATH, "configuration.extref");
                    string dnp3CfgFile = Path.Combine(Constants.TEMP_PATH, "configuration.xml");

                    // Delete the tar file if it exists
                    if (File.Exists(Path.Combine(Constants.TEMP_PATH, "cfg.tar")))
                    {
                        File.Delete(Path.Combine(Constants.TEMP_PATH, "cfg.tar"));
                    }

                    // Delete the configuration file if it exists
                    if (File.Exists(cfgFile))
                    {
                        File.Delete(cfgFile);
                    }

                    // Delete the structured text file if it exists
                    if (File.Exists(structuredTextFile))
                    {
                        File.Delete(structuredTextFile);
                    }

                    // Delete the external references configuration file if it exists
                    if (File.Exists(externalReferencesFile))
                    {
                        File.Delete(externalReferencesFile);
                    }

                    // Delete the DNP3 configuration file if it exists
                    if (File.Exists(dnp3CfgFile))
                    {
                        File.Delete(dnp3CfgFile);
                    }

                    string stdout = string.Empty;

                    result = (DR60Result)connection.RunCommand("sudo /bin/downloadconfig", ref stdout);

                    if (result == DR60Result.OK)
                    {
                        result = (DR60Result)connection.ReceiveFile("cfg.tar", Path.Combine(Constants.TEMP_PATH, "cfg.tar"));
                    }

                    // A failed extraction is reported as a communication error even though the
                    // transfer itself succeeded.
                    if (result == DR60Result.OK && !Utility.SaveReceivedConfiguration(cfgFile, structuredTextFile, externalReferencesFile, dnp3CfgFile))
                    {
                        result = DR60Result.COMUNICATION_ERROR;
                    }
                }
                else
                {
                    // Returned for a null or disconnected connection.
                    result = DR60Result.DEVICE_NOT_FOUND;
                }
            }
            catch
            {
                result = DR60Result.COMUNICATION_ERROR;
            }

            return result;
        }

        /// <summary>
        /// Sends the active configuration parts held in Parameters.
        /// </summary>
        public static DR60Result SendConfiguration(IConnection connection, IDriver driver, string logMessage)
        {
            return SendConfiguration(connection, driver, null, null, null, null, logMessage);
        }

        /// <summary>
        /// For each of the four parts, a null argument means the active one from Parameters;
        /// explicit objects are saved with an extra true flag. A history entry is added before
        /// sending and removed again if the result is not OK.
        /// </summary>
        public static DR60Result SendConfiguration(IConnection connection, IDriver driver,
            Configuration configuration = null, StructuredTextConfiguration stConfiguration = null,
            ExternalReference extRef = null, DNP3Configuration dnp3Config = null, string logMessage = "")
        {
            DR60Result result = DR60Result.COMUNICATION_ERROR;

            try
            {
                if (connection != null && connection.IsConnected)
                {
                    string cfgFile = Path.Combine(Constants.TEMP_PATH, "configuration.cid");
                    string structuredTextFile = Path.Combine(Constants.TEMP_PATH, "configuration.st");
                    string externalReferencesFile = Path.Combine(Constants.TEMP_PATH, "configuration.extref");
                    string dnp3CfgFile = Path.Combine(Constants.TEMP_PATH, "configuration.xml");
                    
                    if (!Directory.Exists(Path.GetDirectoryName(cfgFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cfgFile));
                    }

                    // Cfg file
                    if (configuration == null)
                    {
                        // The history entry goes into the header before the file is written. The
                        // failure branch below removes it and writes the file again.
                        ConfigurationHistoryManager.AddItem(Parameters.ActiveConfiguration.Header(), logMessage);

                        Parameters.ActiveConfiguration.SaveFile(cfgFile);
                    }
                    else
                    {
                        ConfigurationHistoryManager.AddItem(configuration.Header(), logMessage);

                        configuration.SaveFile(cfgFile, true);
                    }

                    // Structured text file
                    if (stConfiguration == null)
                    {
                        // The MD5 of the cid just written is saved with each companion file.
                        Parameters.ActiveStructuredTextConfiguration.Save(structuredTextFile, Components.Base.Util.Utility.GetMd5Hash(cfgFile, true));
                    }
                    else
                    {
                        stConfiguration.Save(structuredTextFile, Components.Base.Util.Utility.GetMd5Hash(cfgFile, true), true);
                    }

                    // External References file
                    if (extRef == null)
                    {
                        Parameters.ActiveExternalReferences.Save(externalReferencesFile, Components.Base.Util.Utility.GetMd5Hash(cfgFile, true));
                    }
                    else
                    {
                        extRef.Save(externalReferencesFile, Components.Base.Util.Utility.GetMd5Hash(cfgFile, true), true);
                    }

                    // DNP3 configuration file
                    if (dnp3Config == null)
                    {
                        Parameters.ActiveDNP3Config.Save(dnp3CfgFile, Components.Base.Util.Utility.GetMd5Hash(cfgFile, true));
                    }
                    else
                    {
                        dnp3Config.Save(dnp3CfgFile, Components.Base.Util.Utility.GetMd5Hash(cfgFile, true), true);
                    }


                    // A null driver fails without validating. Otherwise the cid is checked against
                    // the selected part number, or against the passed configuration's own model; a
                    // mismatch gives WRONG_MODEL.
                    if (driver == null)
                    {
                        result = DR60Result.CONFIGURATION_INVALID;
                    }
                    else if (driver.ValidateFile(cfgFile, configuration == null ? Parameters.SelectedPartNumber : configuration.Model, Statistics.CreateTGSNStatisticsLogicalNodes))
                    {
                        string tarFile = Utility.LoadConfigurationToSend(cfgFile, structuredTextFile, externalReferencesFile, dnp3CfgFile);

                        // An empty or null tar path leaves the result at COMUNICATION_ERROR, so
                        // the rollback below runs.
                        if (!string.IsNullOrEmpty(tarFile))
                        {
                            // Name the new file with the date and hour
                            string fileTo = string.Format("{0}{1}.tar", "cfg.tar".Split('.')[0], DateTime.Now.ToString("_ddMMyyyy_HHmmss"));
                            result = (DR60Result)connection.SendFile(fileTo, tarFile);

                            if (result == DR60Result.OK)
                            {
                                string stdout = string.Empty;
                                // The update command gets the same remote name, and runs only
                                // after the upload succeeded.
                                result = (DR60Result)connection.RunCommand(string.Format("sudo /bin/updateconfig {0}", fileTo), ref stdout);
                            }

                            // The local tar is deleted whether or not sending worked.
                            if (File.Exists(tarFile))
                            {
                                File.Delete(tarFile);
                            }
                        }
                    }
                    else
                    {
                        result = DR60Result.WRONG_MODEL;
                    }

                    // On any failure the history entry is taken out again and the cid is
                    // rewritten, so the temp file matches the header without that entry.
                    if (result != DR60Result.OK)
                    {
                        if (configuration == null)
                        {
                            ConfigurationHistoryManager.RemoveLastItem(Parameters.ActiveConfiguration.Header());

                            Parameters.ActiveConfiguration.SaveFile(cfgFile);
                        }
                        else
                        {
                            ConfigurationHistoryManager.RemoveLastItem(configuration.Header());

                            configuration.SaveFile(cfgFile, true);
                        }
                    }
                }
                else
                {
                    result = DR60Result.DEVICE_NOT_FOUND;
                }
            }
            catch
            {
                result = DR60Result.COMUNICATION_ERROR;
            }

            return result;
        }

        /// <summary>
        /// Compares the MD5 of the local temp cid with the md5sum of the device's configuration
        /// file.
        /// </summary>
        public static DR60Result MatchCfg(IConnection connection)
        {
            string localCfgFile = Path.Combine(Constants.TEMP_PATH, "configuration.cid");
            DR60Result res = DR60Result.COULD_NOT_MATCH_MD5;
            try
            {
                if (connection != null && connection.IsConnected)
                {
                    // Get the DR60's MD5
                    string stdOut = string.Empty;
                    res = (DR60Result)connection.RunCommand("sudo /usr/bin/md5sum /config/cfg.cid", ref stdOut);

                    if (res == DR60Result.OK)
                    {
                        // md5sum prints the hash, then a space and the file name, so the first
                        // token is the hash.
                        string[] split = stdOut.Split(' ');
                        string receivedCfgMd5 = split[0];

                        // Check if both match
                        if (Components.Base.Util.Utility.GetMd5Hash(localCfgFile, false) == receivedCfgMd5)
                        {
                            res = DR60Result.OK;
                        }
                        else
                        {
                            res = DR60Result.COULD_NOT_MATCH;
                        }

                    }
                    else if (!connection.IsConnected)
                    {
                        res = DR60Result.DEVICE_NOT_FOUND;
                    }
                }
                else
                {
                    res = DR60Result.DEVICE_NOT_FOUND;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as COULD_NOT_MATCH_MD5.
                logger.ErrorException("Error: the sent configuration does not match the configuration loaded on the device. ", e);
                res = DR60Result.COULD_NOT_MATCH_MD5;
            }

            return res;
        }

        /// <summary>
        /// Keeps the configured address when it is one of the device's known addresses. Otherwise
        /// it probes ETH0, then ETH1, and returns the first that answers. With an empty list, or
        /// when neither answers, it falls back to the configured address.
        /// </summary>
        public static string GetIpAddress()
        {
            string ipAddress = Settings.IpAddress;
            Dictionary<string, string> ipAddressList = Parameters.GetIpAddressList();

            if (ipAddressList.Count > 0)
            {
                if (ipAddressList.ContainsValue(ipAddress))
                {
                    return ipAddress;
                }

                if (Utility.IsEquipmentAlive(ipAddressList["ETH0"], 10000))
                {
                    return ipAddressList["ETH0"];
                }

                if (Utility.IsEquipmentAlive(ipAddressList["ETH1"], 10000))
                {
                    return ipAddressList["ETH1"];
                }
            }

            return ipAddress;
        }

        /// <summary>
        /// The four paths are the caller's backup targets. The result is OK, DEVICE_NOT_FOUND or
        /// BACKUP_FAIL.
        /// </summary>
        public static DR60Result MakeConfigurationBackup(string localCfgFile, string localStFile, string localExtRefFile, string localDnp3File)
        {
            // Get the active configuration and save it into four local files: Cfg, structured text, external references and DNP3
            DR60Result result = DR60Result.OK;

            try
            {
                // Clean up
                // Cfg file
                if (File.Exists(localCfgFile))
                {
                    File.Delete(localCfgFile);
                }

                // Structured text file
                if (File.Exists(localStFile))
                {
                    File.Delete(localStFile);
                }

                // External references configuration file
                if (File.Exists(localExtRefFile))
                {
                    File.Delete(localExtRefFile);
                }

                // DNP3 configuration file
                if (File.Exists(localDnp3File))
                {
                    File.Delete(localDnp3File);
                }

                string stdout = string.Empty;
                // Uses the shared connection from Parameters, so OpenConnection must have
                // succeeded before. A non-OK result here ends the backup before anything is
                // downloaded.
                result = RunCommand.Execute(Parameters.CommunicationConnection, "sudo /bin/ls /config/cfg.cid", ref stdout);

                if (result == DR60Result.OK)
                {
                    // The parts are downloaded into the temp files and then copied from there.
                    result = ReceiveConfiguration(Parameters.CommunicationConnection);

                    if (result == DR60Result.OK)
                    {
                        // Makes sure the backup directory exists; the copies themselves go to the
                        // paths passed in.
                        if (!Directory.Exists(Constants.CID_BACKUP_PATH))
                        {
                            Directory.CreateDirectory(Constants.CID_BACKUP_PATH);
                        }

                        // Cfg file
                        string stFile = Path.Combine(Constants.TEMP_PATH, "configuration.cid");

                        // Each part is copied only if it arrived, so a missing part leaves its
                        // target absent without failing.
                        if (File.Exists(stFile))
                        {
                            File.Copy(stFile, localCfgFile, false);
                        }

                        // Structured text file
                        stFile = Path.Combine(Constants.TEMP_PATH, "configuration.st");

                        if (File.Exists(stFile))
                        {
                            File.Copy(stFile, localStFile, false);
                        }

                        // External references configuration file
                        stFile = Path.Combine(Constants.TEMP_PATH, "configuration.extref");

                        if (File.Exists(stFile))
                        {
                            File.Copy(stFile, localExtRefFile, false);
                        }

                        // DNP3 configuration file
                        stFile = Path.Combine(Constants.TEMP_PATH, "configuration.xml");

                        if (File.Exists(stFile))
                        {
                            File.Copy(stFile, localDnp3File, false);
                        }
                    }
                }
            }
            catch
            {
                result = DR60Result.BACKUP_FAIL;
            }

            // OK and DEVICE_NOT_FOUND pass through, and any other code becomes BACKUP_FAIL; for
            // example, COMUNICATION_ERROR from a failed download becomes BACKUP_FAIL.
            switch (result)
            {
                case DR60Result.OK:
                    break;
                case DR60Result.DEVICE_NOT_FOUND:
                    break;
                default:
                    result = DR60Result.BACKUP_FAIL;
                    break;
            }

            return result;
        }

        #endregion Methods
    }
}
