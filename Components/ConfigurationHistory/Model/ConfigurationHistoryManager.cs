using Components.ConfigurationHistory.Objects;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Principal;

namespace Components.ConfigurationHistory.Model
{
    /// <summary>
    /// This public class represents the ConfigurationHistory Manager to handle all request
    /// related to the ConfigurationHistory History file used by the application.
    /// </summary>
    public static class ConfigurationHistoryManager
    {
        private static readonly Logger logger =
            LogManager.GetLogger(new StackTrace().GetFrame(0).GetMethod().DeclaringType.FullName);

        /// <summary>
        /// Add a new item in the Configuration History.
        /// </summary>
        /// <param name="header">The header of the SCL file.</param>
        /// <param name="logMessage">The message with the description of the changes.</param>
        /// <returns>TRUE if a new item in the Configuration History is created. FALSE Otherwise.</returns>
        public static bool AddItem(tHeader header, string logMessage)
        {

            try
            {
                // Blank messages are replaced so every entry has a description.
                if (string.IsNullOrWhiteSpace(logMessage))
                {
                    logMessage = "Configuration changed.";
                }
                // A missing history is treated as empty, so the first entry gets version "1".
                header.History = header.History ?? new List<tHitem>().ToArray();
                List<tHitem> historyList = header.History.ToList();
                tHitem item = new tHitem()
                {
                    when = DateTime.Now.ToString(ConfigurationHistory.Util.Constants.DATETIME_FORMAT, CultureInfo.InvariantCulture),
                    what = logMessage,
                    who = Environment.UserDomainName + "\\" + Environment.UserName,
                    revision = "1.0",
                    version = (historyList.Count() + 1).ToString()
                };
                historyList.Add(item);
                header.History = historyList.ToArray();
                // The header version is always set to the number of entries, so it stays in step
                // with the list.
                header.version = historyList.Count().ToString();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Unable to add a new item in the Configuration History.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Remove an item of Configuration History from the SCL.
        /// </summary>
        /// <param name="header">The header of the SCL file.</param>
        /// <param name="item">Item to be removed.</param>
        /// <returns>TRUE if the item was removed. FALSE Otherwise.</returns>
        public static bool RemoveItem(tHeader header, tHitem item)
        {
            try
            {
                if (header.History == null)
                {
                    return false;
                }
                List<tHitem> historyList = header.History.ToList();
                if (historyList.Count > 0)
                {
                    // Remove matches by reference equality unless tHitem overrides Equals; an item
                    // not in the list leaves it unchanged yet the method still returns true and
                    // rewrites the version.
                    historyList.Remove(item);
                    header.History = historyList.ToArray();
                    // An emptied history resets the header version to "1" instead of "0".
                    header.version = historyList.Count() == 0 ? "1" : historyList.Count().ToString();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Unable to remove a item of the Configuration History [version: {item.version}].", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Remove the last item of Configuration History from the SCL.
        /// </summary>
        /// <param name="header">The header of the SCL file.</param>
        /// <returns>TRUE if the item was removed. FALSE Otherwise.</returns>
        public static bool RemoveLastItem(tHeader header)
        {
            try
            {
                if (header.History == null)
                {
                    return false;
                }
                List<tHitem> historyList = header.History.ToList();
                if (historyList.Count > 0)
                {
                    // The result of RemoveItem is ignored, so this returns true even when that
                    // removal failed.
                    RemoveItem(header,historyList[historyList.Count - 1]);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Unable to remove the last item of the Configuration History.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clear the Configuration History.
        /// </summary>
        /// <param name="header">The header of the SCL file.</param>
        /// <returns>TRUE if the History was cleared. FALSE Otherwise.</returns>
        public static bool ClearHistory(tHeader header)
        {
            try
            {
                // Only the entries are cleared; header.version keeps its previous value.
                header.History = new List<tHitem>().ToArray();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Unable to clear the Configuration History.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets all the Items of the Configuration History.
        /// </summary>
        /// <param name="header">The header of the SCL file.</param>
        /// <returns>The list of items of the Configuration History.</returns>
        public static List<ConfigurationHistoryObject> GetItems(tHeader header)
        {
            List<ConfigurationHistoryObject> items = new List<ConfigurationHistoryObject>();

            try
            {
                // A null header or history yields an empty list instead of an error.
                if (header == null || header.History == null)
                {
                    return items;
                }
                foreach (tHitem item in header.History)
                {
                    ConfigurationHistoryObject confHisObj = new ConfigurationHistoryObject
                    {
                        Version = item.version,
                        When = item.when,
                        What = item.what,
                        Who = item.who
                    };
                    items.Add(confHisObj);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Unable to get item from the Configuration History.", ex);
                // On any failure, partially built results are dropped so callers get either every
                // entry or none.
                items = new List<ConfigurationHistoryObject>();
            }

            return items;
        }
    }
}
