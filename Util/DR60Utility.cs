/*
 * Provides two helpers: a Major.Minor.Build version string read from the entry assembly, and a
 * ballot-box character chosen by a flag and built through Utility.UnicodeHexToString.
 */
using System;
using System.Reflection;
using Components.Base.Util;
using NLog;

namespace DR60Configurator.Util
{
    public static class DR60Utility
    {
        private static Logger logger = LogManager.GetLogger("Util.Utility");

        /// <summary>
        /// get soft ware version 
        /// 3 parts => Major.Minor.Build
        /// </summary>
        public static string GetSoftwareVersion()
        {
            string softWareVersion = string.Empty;

            // Any exception, such as from a null entry assembly, is logged, and the empty string
            // is returned instead.
            try
            {
                Version version = Assembly.GetEntryAssembly().GetName().Version;
                softWareVersion = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error getting assembly version:", ex);
            }

            return softWareVersion;
        }

        public static string GetCheckSymbol(bool isEnabled)
        {
            // 2610 - empty check box; 2611 - check box with check mark
            if (isEnabled == false)
            {
                return Utility.UnicodeHexToString("2610");
            }
            return Utility.UnicodeHexToString("2611");
        }
    }
}
