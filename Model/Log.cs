/*
 * Pulls log files from a connected device, turns their semicolon-separated records into LogObjects
 * with localized descriptions, and exports such a list as fixed-width text. ReadLogRecords
 * downloads each remote path into the temp directory, parses it line by line, deletes the local
 * copy, and appends the records to the caller's list. It then reverses the whole list. SaveLogFile
 * renders a header with the IED name and the current date and time, followed by one padded row per
 * record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Components.Log;
using Connections.Base;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60DriverBase;
using NLog;

namespace DR60Configurator.Model
{
    public class Log
    {
        private static Logger logger = LogManager.GetLogger("Model.Log");
        /// <summary>
        /// The result starts as Failure and becomes Success once any file is received. A single
        /// unparseable line makes it Fatal, and it stays Fatal. A dropped connection overrides
        /// both. Records are appended to retList, and entries it already held are included in the
        /// final reversal.
        /// </summary>
        public static DR60Result ReadLogRecords(IConnection connection, ref List<LogObject> retList)
        {
            DR60Result result = DR60Result.Failure;
            try
            {
                if (connection == null || !connection.IsConnected)
                {
                    return DR60Result.DeviceIsNotConnected;
                }
                foreach (var path in Constants.RemoteLogPaths)
                {
                    // The local copy keeps the remote file's name inside TEMP_PATH, so remote
                    // paths that share a file name reuse the same local file in turn.
                    string fileToReceive = Path.Combine(Constants.TEMP_PATH, (Path.GetFileName(path)));
                    if (connection.ReceiveFile(path, fileToReceive) == Result.Success)
                    {
                        List<LogObject> loglist = new List<LogObject>();

                        string[] lines = File.ReadAllLines(fileToReceive);
                        foreach (var line in lines)
                        {
                            LogObject logItem = new LogObject();
                            try
                            {
                                // Empty fields are removed, so ";;" does not create a blank field
                                // and later fields shift left. A line "<timestamp>;C1;X;Y" gives
                                // Code "C1" and two parameters.
                                string[] splittedLine = line.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                // Lines with fewer than two fields are skipped without an error or
                                // a change to the result.
                                if (splittedLine.Length >= 2)
                                {
                                    // The timestamp must match "dd/MM/yyyy,HH:mm:ss.fff" exactly.
                                    // Any mismatch throws, and the catch below marks the whole
                                    // read Fatal.
                                    logItem = new LogObject
                                    {
                                        TimeStamp = DateTime.ParseExact(splittedLine[0], "dd/MM/yyyy,HH:mm:ss.fff",
                                            CultureInfo.InvariantCulture),
                                        Code = splittedLine[1]
                                    };
                                    if (splittedLine.Length > 2)
                                    {
                                        // With four fields, Parameters gets length 2 and takes
                                        // fields 2 and 3.
                                        logItem.Parameters = new string[splittedLine.Length - 2];
                                        Array.Copy(splittedLine, 2, logItem.Parameters, 0, splittedLine.Length - 2);

                                        // Each parameter that is also a resource key is replaced
                                        // by its localized text. Any other parameter is kept as
                                        // written.
                                        logItem.Parameters =
                                            logItem.Parameters.Select(x =>
                                                    (!String.IsNullOrEmpty(
                                                        Components.Log.Properties.Resources.ResourceManager.GetString(
                                                            x,
                                                            CultureInfo.CurrentUICulture))
                                                        ? Components.Log.Properties.Resources.ResourceManager.GetString(x,
                                                            CultureInfo.CurrentUICulture)
                                                        : x))
                                                .ToArray();

                                        // The description is set only when the code has a resource
                                        // string. Its placeholders are filled from Parameters, and
                                        // a placeholder beyond the parameter count throws and is
                                        // treated as a bad line.
                                        if (
                                            !String.IsNullOrEmpty(
                                                Components.Log.Properties.Resources.ResourceManager.GetString(
                                                    logItem.Code,
                                                    CultureInfo.CurrentUICulture)))
                                            logItem.Description =
                                                string.Format(
                                                    Components.Log.Properties.Resources.ResourceManager.GetString(
                                                        logItem.Code, CultureInfo.CurrentUICulture),
                                                    logItem.Parameters);
                                    }
                                    else
                                    {
                                        // Without parameters the resource string is used as-is,
                                        // and it is null when the code has none.
                                        logItem.Description =
                                            Components.Log.Properties.Resources.ResourceManager.GetString(logItem.Code,
                                                CultureInfo.CurrentUICulture);
                                    }
                                    loglist.Add(logItem);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Only the offending line is dropped, and parsing continues with
                                // the next line.
                                result = DR60Result.Fatal;
                                logger.ErrorException(
                                    string.Format(Components.Log.Properties.Resources.Invalid_log_record_format, path,
                                        line), ex);
                            }
                        }

                        // The local copy is removed after parsing so the next read starts without
                        // stale files.
                        File.Delete(fileToReceive);
                        if (loglist.Count > 0)
                            retList = (retList.Concat(loglist)).ToList();

                        // Success is set only if no earlier line or file was Fatal.
                        if(result != DR60Result.Fatal) result = DR60Result.Success;
                    }
                }
                // Reversing after all files are merged puts the last record of the last file
                // first.
                retList.Reverse();
            }catch(Exception ex)
            {
                logger.ErrorException(Components.Log.Properties.Resources.Error_receiving_log, ex);
            }
            // The connection cannot be null here because a null connection returned earlier, so
            // this only detects a disconnect during the transfer.
            if (!connection.IsConnected)
            {
                result = DR60Result.DeviceIsNotConnected;
            }
            return result;
        }

        public static bool SaveLogFile(string fileName, List<LogObject> ListItems)
        {
            string stringToSave = string.Empty;
            try
            {
                // An empty IED name leaves the first header line blank.
                stringToSave += !string.IsNullOrEmpty(EquipmentInfo.IedName) ? EquipmentInfo.IedName : string.Empty;
                stringToSave += "\r\nDate: " + DateTime.Now.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
                stringToSave += "\r\nTime: " + DateTime.Now.ToString("HH:mm:ss") + "\r\n\r\n";
                stringToSave += "#".PadRight(5, ' ') + "Date".PadRight(15, ' ') + "Time".PadRight(20, ' ') + "Code".PadRight(10, ' ') + "Description\r\n";
                // Each row's number is its list position plus one, found with IndexOf. PadRight
                // only pads, so values longer than a column push later columns right.
                stringToSave += String.Join("\r\n", ListItems.Select(t => (ListItems.IndexOf(t) + 1).ToString().PadRight(5, ' ') + t.TimeStamp.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern).PadRight(15, ' ') + t.TimeStamp.ToString("HH:mm:ss.fff").PadRight(20, ' ') + t.Code.PadRight(10, ' ') + t.Description).ToArray());

                // An existing file is overwritten. Any exception is logged and reported as false.
                File.WriteAllText(fileName, stringToSave);
            }
            catch (Exception ex)
            {
                logger.ErrorException(Components.Log.Properties.Resources.Error_saving_log_file, ex);
                return false;
            }
            return true;
        }
    }
}
