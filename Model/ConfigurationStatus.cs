/*
 * Reads the device's configuration status over an open connection by running the status-check
 * command, and falls back to reading the status file if that command fails. The trimmed,
 * upper-cased output is mapped to a DR60Result through Util.Constants.ConfigurationStatus, and
 * ERROR is returned for a failed read or unknown text.
 */
using Connections.Base;
using DR60Configurator.Util;
using System;


namespace DR60Configurator.Model
{
    public static class ConfigurationStatus
    {
        public const string CONFIG_STATUS_COMMAND = "sudo /bin/checkconfigstatus";
        private const string CONFIG_STATUS_CAT_COMMAND = "sudo /bin/cat /tmp/config_status";

        public static DR60Result Execute(IConnection connection)
        {
            DR60Result returnResult = DR60Result.ERROR;
            string result = String.Empty;

            returnResult = RunCommand.Execute(connection, CONFIG_STATUS_COMMAND, ref result);
            if (returnResult != DR60Result.SUCCESS)
            {
                // The fallback's outcome replaces the first one, so only its success counts from
                // here on.
                returnResult = RunCommand.Execute(connection, CONFIG_STATUS_CAT_COMMAND, ref result);
            }

            result = result.Trim().ToUpper();
            if (returnResult == DR60Result.SUCCESS &&
                Util.Constants.ConfigurationStatus.ContainsKey(result))
            {
                return Util.Constants.ConfigurationStatus[result];
            }

            return DR60Result.ERROR;
        }
    }
}
