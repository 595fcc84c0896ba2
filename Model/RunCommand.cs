/*
 * Static helpers that run shell commands on a device over an IConnection and turn the outcome into
 * a DR60Result. Each helper first checks that the connection is non-null and connected, and
 * otherwise returns CONNECTION_ERROR. The firmware and license helpers first upload a file and run
 * the matching update command only when the upload succeeded. Exceptions are caught and mapped to
 * result codes by checking the connection state again.
 */
using System;
using System.IO;
using NLog;
using Connections.Base;
using DR60Configurator.Util;

namespace DR60Configurator.Model
{
    public class RunCommand
    {
        //Logger
        private static Logger logger = LogManager.GetLogger("Model.RunCommand");
        public RunCommand()
        {

        }

        /// <summary>
        /// stdout receives the command output only on SUCCESS and is empty otherwise. An exception
        /// while still connected gives NO_CONNECTION_ERROR.
        /// </summary>
        public static DR60Result Execute(IConnection connection, string command, ref string stdout)
        {
            DR60Result result = DR60Result.NO_CONNECTION_ERROR;

            string textFromStdout = string.Empty;

            try
            {
                if (connection != null && connection.IsConnected)
                {
                    string output = string.Empty;
                    result = (DR60Result)connection.RunCommand(command, ref output);
                    if (result == DR60Result.SUCCESS)
                    {
                        textFromStdout = output;
                    }
                }
                else
                {
                    result = DR60Result.CONNECTION_ERROR;
                }

            }
            catch
            {
                if (!connection.IsConnected)
                {
                    result = DR60Result.CONNECTION_ERROR;
                }
                else
                {
                    result = DR60Result.NO_CONNECTION_ERROR;
                }
            }

            stdout = textFromStdout;

            return result;
        }


        /// <summary>
        /// Uploads the file under its bare name, then runs the update command on that name. For
        /// example, a signed "fw v2.bin" runs "sudo /bin/signed_firmware_update 'fw v2.bin'".
        /// </summary>
        public static DR60Result SendFirmware(IConnection connection, string fileName, bool isDowngrade = false, bool isSignedFw = true)
        {
            DR60Result result = DR60Result.NO_CONNECTION_ERROR;
            try
            {
                if (connection != null && connection.IsConnected)
                {
                    //Send the file
                    result = (DR60Result)connection.SendFile(Path.GetFileName(fileName), fileName);
                    //If the file was sent do the update
                    string output = string.Empty;
                    if(result == DR60Result.SUCCESS)
                    {
                        string dr60Fw = isSignedFw ? "sudo /bin/signed_firmware_update {0}" : "sudo /bin/firmware_update {0}";

                        // The flag is appended after the {0} placeholder, so the quoted file name
                        // stays first.
                        string updateCommand = isDowngrade ? $"{dr60Fw} --ignore-downgrade" : dr60Fw;

                        result = (DR60Result)connection.RunCommand(string.Format(updateCommand, QuoteArgument(Path.GetFileName(fileName))), ref output);
                    }
                }
                else
                {
                    result = DR60Result.CONNECTION_ERROR;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error sending firmware.", ex);
                if (!connection.IsConnected)
                {
                    result = DR60Result.CONNECTION_ERROR;
                }
                else if (result == DR60Result.SUCCESS)
                {
                    result = DR60Result.NO_CONNECTION_ERROR;
                }
            }

            return result;
        }

        /// <summary>
        /// The license is stored remotely as "license.dat" whatever its local name. The check after
        /// the try replaces any result with CONNECTION_ERROR when the connection is null or no
        /// longer connected, even after a successful update.
        /// </summary>
        public static DR60Result SendLicense(IConnection connection, string licenseFile)
        {
            DR60Result result = DR60Result.NO_CONNECTION_ERROR;
            try
            {
                if (connection != null && connection.IsConnected)
                {
                    //Send the file
                    result = (DR60Result)connection.SendFile("license.dat", licenseFile);
                    //If the file was sent do the update
                    string text = string.Empty;
                    if (result == DR60Result.SUCCESS)
                    {
                        result = (DR60Result)connection.RunCommand("sudo /bin/updatelicense", ref text);
                    }
                }
                else
                {
                    result = DR60Result.CONNECTION_ERROR;
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error sending license file to device", e);
            }
            if (connection == null || !connection.IsConnected)
            {
                result = DR60Result.CONNECTION_ERROR;
            }

            return result;
        }

        public static DR60Result RebootEquipment(IConnection connection)
        {
            DR60Result result = DR60Result.CONNECTION_ERROR;
            try
            {
                string output = string.Empty;
                if (connection != null && connection.IsConnected)
                {
                    //Ignore any answer, dont check output
                    result = (DR60Result)connection.RunCommand("sudo /sbin/reboot > /dev/null 2>&1 &", ref output);                                         
                }
                else
                {
                    result = DR60Result.CONNECTION_ERROR;
                }
            }
            catch
            {
                result = DR60Result.NO_CONNECTION_ERROR;
            }
            return result;
        }

        /// <summary>
        /// Wraps the argument in single quotes for a POSIX shell and turns each embedded quote into
        /// '\''. For example, it's becomes 'it'\''s', and null becomes ''.
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            return "'" + (argument ?? string.Empty).Replace("'", "'\\''") + "'";
        }
    }
}
