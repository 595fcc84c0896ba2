using System;
using System.IO;
using NLog;

namespace Components.GOOSE.Util
{
    /// <summary>
    /// Utility class for GooseProgram
    /// </summary>
    public static class Utility
    {
        #region Fields

        /// <summary>
        /// Instance of Nlog object
        /// </summary>
        private static Logger logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName);

        #endregion

        #region Public Methods

        /// <summary>
        /// Get external reference file name from scl file name.
        /// </summary>
        /// <param name="cidFileName">The CID file name.</param>
        /// <returns>
        /// Returns the file name of the extref.
        /// </returns>
        public static string GetExtRefFileName(string cidFileName)
        {
            // Keeps the folder and swaps only the extension, so "C:\cfg\bay1.cid" maps to
            // "C:\cfg\bay1.extref". A name without a directory part gives an empty folder and a
            // bare file name.
            return Path.Combine(Path.GetDirectoryName(cidFileName), string.Format("{0}{1}", Path.GetFileNameWithoutExtension(cidFileName), ".extref"));
        }

        /// <summary>
        /// Removes the sub network name from int address.
        /// </summary>
        /// <param name="intAddr">The int addr.</param>
        /// <param name="subNetworkName">Name of the sub network.</param>
        public static string RemoveSubNetworkNameFromIntAddr(string intAddr, string subNetworkName)
        {
            try
            {
                // Removes every ";"+name occurrence, not only a trailing one; "A;W01;B" with "W01"
                // becomes "AB".
                return intAddr.Replace(";" + subNetworkName, string.Empty);
            }
            catch (Exception exception)
            {
                // A null intAddr or a null name ends up here, and the input comes back unchanged
                // instead of throwing.
                logger.ErrorException(string.Format("Error removing the subNetwork name [{0}] from intAdrr [{1}]: [{2}].", subNetworkName, intAddr, exception.Message), exception);
                return intAddr;
            }
        }
        #endregion
    }
}
