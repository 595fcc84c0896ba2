/*
 * Reads the device's identity values over a connection and keeps them in shared static properties.
 * A remote shell command writes key=value lines into a file named "info" on the device. That file
 * is downloaded to the temp folder and parsed into the properties. Any failure that finds the
 * connection down, or any parsing error, empties all six values.
 */
using Connections.Base;
using DR60Configurator.Util.Properties;
using DR60Configurator.Util;
using System;
using System.Collections.Generic;
using System.IO;
using static DR60Configurator.Util.Constants;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Device Information about hardware and software.
    /// </summary>
    public class EquipmentInfo
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Model.EquipmentInfo");

        /// <summary>
        /// These values are set only by ReadInfo and emptied by ClearValues, and are shared by
        /// every caller.
        /// </summary>
        public static string CfgVer { get; set; }
        public static string Cortec { get; set; }
        public static string FwRev { get; set; }
        public static string HwRev { get; set; }
        public static string IedName { get; set; }
        public static string Serial { get; set; }

        public static DR60Result ReadInfo(IConnection connection)
        {

            string strInfoFullPath = Path.Combine(TEMP_PATH, Path.GetFileName("info"));
            DR60Result objResult = DR60Result.ErrorCommunication;
            try
            {
                if (connection != null && connection.IsConnected)
                {
                    // A local copy from an earlier read is deleted first, so a failed transfer
                    // cannot leave old data to be parsed.
                    if (File.Exists(strInfoFullPath))
                    {
                        File.Delete(strInfoFullPath);
                    }

                    string strOutputMessage = string.Empty;

                    objResult = (DR60Result)connection.RunCommand(RemoteInfoCommand(), ref strOutputMessage);

                    if (objResult == DR60Result.Success)
                        objResult = (DR60Result)connection.ReceiveFile("info", strInfoFullPath);

                    //Read the file
                    if (objResult == DR60Result.Success)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();

                        foreach (string item in File.ReadAllLines(strInfoFullPath))
                        {
                            // Each line is split at '='. A value containing a second '=' keeps
                            // only the text before it. A line with no '=', or a missing expected
                            // key, throws, and the catch reports a communication error and clears
                            // the values.
                            string[] parts = item.Split('=');
                            dic.Add(parts[0], parts[1]);
                        }

                        CfgVer = dic["cfgver"];
                        Cortec = dic["cortec"];
                        FwRev = dic["fwver"];
                        // Only the first character of the hardware version is kept. For example,
                        // "3.1" gives "3".
                        HwRev = dic["hwver"].Substring(0, 1);
                        IedName = dic["devicename"];
                        Serial = dic["serial"];
                        objResult = DR60Result.Success;
                    }
                    else //Error to read the file
                    {
                        // If the command or transfer failed while the link is still up, the
                        // failure code is returned and the properties keep their previous values.
                        if (!connection.IsConnected)
                        {
                            objResult = DR60Result.ErrorCommunication;
                            ClearValues();
                        }
                    }

                }
                else
                {
                    objResult = DR60Result.ErrorCommunication;
                    ClearValues();
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException(Resources.Error_reading_device_info, exception);
                objResult = DR60Result.ErrorCommunication;
                ClearValues();
            }

            return objResult;
        }

        /// <summary>
        /// Remotes the information command.
        /// </summary>
        /// <returns></returns>
        static string RemoteInfoCommand()
        {
            // The first command creates or overwrites "info" with '>', and each later command
            // appends with '>>'. Chaining with '&&' stops at the first failing step. Each step
            // writes one "key=value" line whose key matches what ReadInfo looks up.
            return string.Format("{0} > {1} && {2} >> {1} && {3} >> {1} && {4} >> {1} && {5} >> {1} && {6} >> {1}",
                                 "sudo /bin/echo cortec=`(sudo /bin/cat /etc/cortec)`", "info",
                                 "sudo /bin/echo cfgver=`(sudo /bin/cat /etc/cfgver)`",
                                 "sudo /bin/echo fwver=`(sudo /bin/cat /etc/fwver)`",
                                 "sudo /bin/echo hwver=`(sudo /bin/cat /etc/hwver)`",
                                 "sudo /bin/echo devicename=`(sudo /bin/cat /var/info/device_name)`",
                                 "sudo /bin/echo serial=`(sudo /bin/cat /etc/serial)`");
        }

        /// <summary>
        /// Called on every failure path that resets state, so readers see empty strings rather than
        /// values left from another device.
        /// </summary>
        static void ClearValues()
        {
            string strVal = string.Empty;
            Cortec = strVal;
            FwRev = strVal;
            HwRev = strVal;
            IedName = strVal;
            Serial = strVal;
            CfgVer = strVal;
        }
    }
}
