/*
 * Static helpers for a device configurator. They cover file naming next to a .cid file, checks for
 * network text fields, MD5 checks, tar and gzip packaging, and small system, UI and formatting
 * tasks. LoadConfigurationToSend and SaveReceivedConfiguration are two halves of one exchange.
 * Both use a "cfg" folder with fixed file names and an "md5" manifest of "hash  filename" lines,
 * and CheckMd5Hash reads those lines by their first token. Most methods catch their own exceptions
 * and return false, an empty string, null or the input unchanged, and log through the shared
 * static logger.
 */
using DR60Configurator.Util;
using System.IO;
using System.Text.RegularExpressions;
using System;
using System.Security.Cryptography;
using DR60Configurator.Util.Properties;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Globalization;
using Components.IEC61850.Util;
using System.IO.Ports;
using CryptAPI;
using System.Text;
using NLog;
using DR60Configurator.Objects;
using ICSharpCode.SharpZipLib.Tar;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.GZip;
using System.Windows.Media;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Components.Base.Util;

namespace DR60Configurator.Extra
{
    /// <summary>
    /// The only state shared by the methods below is the logger and the fixed SALT string.
    /// </summary>
    public static class Utility
    {
        public static string GetMajorVersion(string version)
        {
            //V2.6.5.6
            // 2 -> Major version
            // 6 -> Old Minor
            // 5 -> Release
            // 6 -> bugfix
            try
            {
                return version.Split('.')[0];
            }
            catch
            {
                return version;
            }
        }

        /// <summary>
        /// Puts the ".st" name in the same folder as the .cid file: "C:\cfg\dev.cid" becomes
        /// "C:\cfg\dev.st".
        /// </summary>
        public static string GetSTFileName(string cidFileName) 
        {
            return Path.Combine(Path.GetDirectoryName(cidFileName), string.Format("{0}{1}", Path.GetFileNameWithoutExtension(cidFileName), ".st"));
        }

        /// <summary>
        /// Same rule as GetSTFileName but with ".extref": "C:\cfg\dev.cid" becomes
        /// "C:\cfg\dev.extref".
        /// </summary>
        public static string GetExtRefFileName(string cidFileName)
        {
            return Path.Combine(Path.GetDirectoryName(cidFileName), string.Format("{0}{1}", Path.GetFileNameWithoutExtension(cidFileName), ".extref"));
        }

        /// <summary>
        /// Get list of ports suitable for this tool
        /// </summary>
        /// <returns>Dictionary of the  Ports and their Normal name</returns>
        public static Dictionary<int, string> GetCOMPortNames()
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            List<string> l = SerialPort.GetPortNames().ToList();
            foreach (string portsString in l)
            {
                // The key is the number after the first "COM" in the upper-cased name: "COM12"
                // gives 12. Non-numeric text after "COM" makes Convert throw.
                int id = Convert.ToInt32(portsString.Substring(portsString.ToUpper().IndexOf("COM", StringComparison.Ordinal) + 3));
                // Add throws if two port names give the same number, and the exception leaves this
                // method.
                result.Add(id, portsString);
            }

            return result;
        }

        public static List<string> GetCOMPortNames(string VID, string PID)
        {
            Regex dirRegex = new Regex(String.Format(@"^VID_{0}.PID_{1}", VID, PID), RegexOptions.IgnoreCase);
            List<string> result = new List<string>();

            return result;
            
        }

        public static string GetVlanIDTooltip()
        {
            // Always returns "0x0 - 0xFFF", the range that ValidateVlanId accepts.
            return string.Format("{0}{1:X} - {2}{3:X}", "0x", 0x0, "0x", 0xFFF);
        }

        /// <summary>
        /// If the validation fails method returns null
        /// </summary>
        /// <returns>The configVersion</returns>
        public static Nullable<decimal> GetConfigVersionFromFirmware(string firmwareVersion)
        {
            Nullable<decimal> configVersion = null;

            // Only firmware versions present in the constants map give a value. Any other version
            // returns null.
            if (DR60Constants.ConfigVersionByFirmwareVersion.ContainsKey(firmwareVersion))
            {
                // The invariant culture with only a decimal point allowed means a map value of
                // "1.5" parses as 1.5m on any machine locale.
                configVersion = decimal.Parse(DR60Constants.ConfigVersionByFirmwareVersion[firmwareVersion], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            }

            return configVersion;
        }

        public static string GetCortecWithoutLastTwoFileds(string cortec)
        {
            try
            {
                // Keeps the first 23 characters. A shorter string makes Substring throw, which is
                // logged, and the text comes back unchanged.
                return cortec.Substring(0, 23);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error getting cortec without warranty and hardware version [{0}].", cortec), ex);

                return cortec;
            }
        }

        public static bool ChangedIpAddress(string activeConfigIPAddress, Dictionary<string, string> ipList)
        {
            // Only the dictionary values are searched, not the keys. The result is true when the
            // active address is not among them.
            return !ipList.ContainsValue(activeConfigIPAddress);
        }

        public static bool ValidateIpAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            String[] splitValues = text.Split('.');
            if (splitValues.Length != 4) 
            {
                return false;
            }

            int value = -1;

            foreach (var singleValue in splitValues)
            {
                try
                {
                    // Int32.Parse with default styles also accepts surrounding spaces and a sign,
                    // so " 7" and "+7" pass as values.
                    value = Int32.Parse(singleValue);
                }
                catch
                {
                    return false;
                }

                if (value < 0 || value > 255)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateVlanId(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // IsMatch needs "0x" followed by one to three hex digits. "0xFFF" passes and "FFF" or
            // "0xG" fails.
            Regex reg = new Regex("0x" + @"([0-9a-fA-F]){1,3}");
            return reg.IsMatch(text);
        }

        public static bool ValidateAppId(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // Same shape as the VLAN check but with up to four hex digits. "0x1A2B" passes.
            Regex reg = new Regex("0x" + @"([0-9a-fA-F]){1,4}");
            return reg.IsMatch(text);
        }

        public static bool ValidateMACAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // Expects six hex pairs joined by dashes, such as "00-1A-2B-3C-4D-5E". The colon form
            // "00:1A:..." does not match.
            Regex reg = new Regex(@"([0-9a-fA-F][0-9a-fA-F]-){5}([0-9a-fA-F][0-9a-fA-F])");
            return reg.IsMatch(text);
        }

        public static bool ValidateIdentififer(string text)
        {
            var result = true;

            // Rejects the text if any logical node name appears anywhere in it, ignoring case. So
            // a name that merely contains a node class string inside it is also refused.
            if (Components.IEC61850.Util.Constants.LogicalNodes.Any(s => text.ToUpper().Contains(s.ToUpper())))
            {
                result = false;
            }

            return result;
        }

        //Returns false in two cases: Unable to compute the MD5 of source file or MD5 doen't match
        public static bool CheckMd5Hash(string sourceFile, string md5)
        {
            try
            {
                string computedMd5 = Components.Base.Util.Utility.GetMd5Hash(sourceFile, false);

                // Split() with no arguments splits on whitespace, so for a manifest line "hash
                // cfg.cid" only the hash token is compared with the computed value. The comparison
                // is exact, so both must use the same letter case.
                return md5.Split()[0] == computedMd5;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckFileHash(string configFile, string hash)
        {
            try
            {
                string compranedHash = Components.Base.Util.Utility.GetMd5Hash(configFile, true);

                // Unlike CheckMd5Hash, the whole hash string is compared, and the second argument
                // to GetMd5Hash is true instead of false.
                return hash == compranedHash;
            }
            catch
            {
                return false;
            }
        }
        #region Tar/GZip
        public static bool CreateTar(string outputTarFilename, string sourceDirectory, bool gzip = false)
        {
            try
            {
                TarArchive tarArchive;
                // FileMode.Create truncates an existing archive of the same name.
                FileStream fileStream = new FileStream(outputTarFilename, FileMode.Create, FileAccess.Write, FileShare.None);

                if (gzip)
                {
                    // With gzip, the tar is written through a GZipOutputStream, so the file is a
                    // .tar.gz stream while the output name is kept as given.
                    tarArchive = TarArchive.CreateOutputTarArchive(new GZipOutputStream(fileStream));
                }
                else
                {
                    tarArchive = TarArchive.CreateOutputTarArchive(fileStream);
                }

                // The third argument is true, so every subfolder of sourceDirectory is added as
                // well.
                AddDirectoryFilesToTar(tarArchive, sourceDirectory, true);
                // The archive is closed before the file stream so that its final records are
                // written while the file is still open.
                tarArchive.Close();
                fileStream.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static void AddDirectoryFilesToTar(TarArchive tarArchive, string sourceDirectory, bool recursive)
        {
            // Write each file to the tar.
            string[] filenames = Directory.GetFiles(sourceDirectory);
            // Files at one level are written before the method descends into subfolders, so the
            // entry order is depth-first.
            foreach (string filename in filenames)
            {
                TarEntry tarEntry = TarEntry.CreateEntryFromFile(filename);
                tarArchive.WriteEntry(tarEntry, true);
            }

            if (recursive)
            {
                string[] directories = Directory.GetDirectories(sourceDirectory);
                foreach (string directory in directories)
                    AddDirectoryFilesToTar(tarArchive, directory, recursive);
            }
        }

        public static bool ExtractTar(string tarFile, string destDir)
        {
            try
            {
                Stream inStream = File.OpenRead(tarFile);

                TarArchive tarArchive = TarArchive.CreateInputTarArchive(inStream);
                // Every message the library reports during extraction is logged at Info level.
                // Null messages are skipped.
                tarArchive.ProgressMessageEvent += (archive, entry, msg) => { if (msg != null) logger.Info("Extracting TAR file:", msg); };
                // Entries are written under destDir with their stored paths. A tar built from a
                // "cfg" folder therefore lands in destDir\cfg, which is where
                // SaveReceivedConfiguration looks for it.
                tarArchive.ExtractContents(destDir);

                tarArchive.Close();
                inStream.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool DecompressGZip(string gzipFilepath, string outputFilepath)
        {
            try
            {
                // The output file is created or truncated before the input is opened. A missing
                // gzip file therefore still leaves an empty output file behind, and the method
                // returns false.
                using (Stream output = File.Open(outputFilepath, FileMode.Create))
                using (Stream input = File.OpenRead(gzipFilepath))
                using (GZipStream unzip = new GZipStream(input, CompressionMode.Decompress))
                    unzip.CopyTo(output);
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion
        public static string Crypt(string password)
        {
            CryptAPI.SaltRandomGenerator srg = new CryptAPI.SaltRandomGenerator();
            CryptServiceProvider csp = new CryptServiceProvider();
            // Makes an 8-character random salt and then drops its first character, so Encrypt gets
            // a 7-character salt.
            string SALT = srg.CreateRandomString(8, 8);
            SALT = SALT.Remove(0, 1);
            // Every "$" in the result is escaped as "\$" before it is returned.
            return csp.GetCryptServiceProvider(Algorithm.MD5).Encrypt(password, SALT).Replace("$", "\\$");
        }

        private static readonly string SALT = "SALT_PLACEHOLDER";
        public static string PasswordHash(string password)
        {
            // Hashes the UTF-8 bytes of password + SALT + "\n" with MD5 and writes them as 32
            // lower-case hex characters. It keeps as many characters as the password has, so a
            // 5-letter password gives 5 hex characters. A password longer than 32 characters makes
            // Substring throw.
            return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(string.Format("{0}{1}\n", password, SALT)))).Replace("-", string.Empty).ToLower().Substring(0, password.Length);
        }

        public static string WebHash(string username, string realm, string password)
        {
            // Hashes the joined text "username:realm:password" and keeps the first 32 characters
            // of the result.
            return new CryptServiceProvider().GetCryptServiceProvider(Algorithm.MD5).Encrypt(string.Format("{0}:{1}:{2}", username, realm, password)).Substring(0, 32);
        }

        public static bool SaveReceivedConfiguration(string destFile, string destLogicFile, string destExtRefFile, string destDNP3File) 
        {
            // The temp folder name has a per-second timestamp, such as tmp_ddMMyyyy_HHmmss under
            // TEMP_PATH, so each call extracts into its own folder.
            string appTempPath = Path.Combine(DR60Configurator.Util.Constants.TEMP_PATH, "tmp" + DateTime.Now.ToString("_ddMMyyyy_HHmmss"));
            // The tar is expected to hold a "cfg" folder, which matches how
            // LoadConfigurationToSend builds it.
            string cfgPath = Path.Combine(appTempPath, "cfg");

            string cfgFilePath = Path.Combine(cfgPath, "cfg.cid");
            string logicFilePath = Path.Combine(cfgPath, "logic.st");
            string extRefFilePath = Path.Combine(cfgPath, "references.extref");
            string dnp3FilePath = Path.Combine(cfgPath, "dnp3.xml");
            string md5File = Path.Combine(cfgPath, "md5");

            try
            {
                // All four destination files are deleted before anything is checked. A later
                // failure therefore leaves none of the old copies in place.
                if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }
                if (File.Exists(destLogicFile))
                {
                    File.Delete(destLogicFile);
                }
                if (File.Exists(destExtRefFile))
                {
                    File.Delete(destExtRefFile);
                }
                if (File.Exists(destDNP3File))
                {
                    File.Delete(destDNP3File);
                }

                Directory.CreateDirectory(appTempPath);

                // The tar is read from a fixed "cfg.tar" in TEMP_PATH, not from a parameter. The
                // caller must have put the received file there.
                if (ExtractTar(Path.Combine(DR60Configurator.Util.Constants.TEMP_PATH, "cfg.tar"), appTempPath))
                {
                    string md5FileContent = File.ReadAllText(md5File).Trim();

                    string[] hashParts = md5FileContent.Split('\n');

                    // Only the .cid file is required. The .st, .extref and .xml files are checked
                    // only if the manifest has more than one line.
                    bool fileIntegrity = CheckMd5Hash(cfgFilePath, hashParts[0]);

                    if (fileIntegrity)
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                        }

                        File.Copy(cfgFilePath, destFile, true);

                        if (hashParts.Length > 1)
                        {
                            // The other lines are found by their file-name ending, so their order
                            // in the manifest does not matter. A missing line skips that file and
                            // leaves fileIntegrity unchanged.
                            var logicHash = hashParts.FirstOrDefault(o => o.EndsWith(".st"));

                            if (logicHash != null)
                            {
                                fileIntegrity = CheckMd5Hash(logicFilePath, logicHash);

                                if (fileIntegrity)
                                {
                                    File.Copy(logicFilePath, destLogicFile, true);
                                }
                            }

                            // Each later file is checked only while every earlier check has
                            // passed. The first mismatch stops the chain, but files copied before
                            // it stay at their destinations.
                            if (fileIntegrity)
                            {                               
                                var extRefHash = hashParts.FirstOrDefault(o => o.EndsWith(".extref"));

                                if (extRefHash != null)
                                {
                                    fileIntegrity = CheckMd5Hash(extRefFilePath, extRefHash);

                                    if (fileIntegrity)
                                    {
                                        File.Copy(extRefFilePath, destExtRefFile, true);
                                    }
                                }
                            }

                            if (fileIntegrity) 
                            {
                                var dnp3Hash = hashParts.FirstOrDefault(o => o.EndsWith(".xml"));

                                if (dnp3Hash != null)
                                {
                                    fileIntegrity = CheckMd5Hash(dnp3FilePath, dnp3Hash);

                                    if (fileIntegrity)
                                    {
                                        File.Copy(dnp3FilePath, destDNP3File, true);
                                    }
                                }
                            }
                        }
                    }

                    // On a mismatch the method returns here, before the cleanup below. The temp
                    // folder and cfg.tar are left on disk.
                    if (!fileIntegrity)
                    {
                        logger.Error("MD5 hash of configuration file doesn't match");
                        return false;
                    }

                    // Cleanup runs only on full success. Removing cfg.tar means the next download
                    // starts from a fresh file.
                    Directory.Delete(appTempPath, true);
                    File.Delete(Path.Combine(DR60Configurator.Util.Constants.TEMP_PATH, "cfg.tar"));
                }
                else
                {
                    logger.Error("Error extracting tar file");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving config from download", ex);
                return false;
            }
        }

        public static string LoadConfigurationToSend(string fileName, string stFileName, string extRefFileName, string dnp3Filename) 
        {
            string cfgFilename = "cfg.cid";
            string logicFilename = "logic.st";
            string extRefFilename = "references.extref";
            string dnp3FileName = "dnp3.xml";
            string tarFileName = "cfg.tar";
            // "cfg" and "cfg.tar" are relative paths, so both are made in the process's current
            // working directory.
            string tempPath = "cfg";

            try
            {
                // Removes the leftovers of an earlier run, so the tar holds only the four files
                // copied next.
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }

                Directory.CreateDirectory(tempPath);

                // All four source files must exist. Any failed copy goes to the catch block, which
                // returns an empty string and leaves the "cfg" folder behind.
                File.Copy(fileName, Path.Combine(tempPath, cfgFilename), true);
                File.Copy(stFileName, Path.Combine(tempPath, logicFilename), true);
                File.Copy(extRefFileName, Path.Combine(tempPath, extRefFilename), true);
                File.Copy(dnp3Filename, Path.Combine(tempPath, dnp3FileName), true);

                string cfgHash = Components.Base.Util.Utility.GetMd5Hash(Path.Combine(tempPath, cfgFilename), false);
                string logicHash = Components.Base.Util.Utility.GetMd5Hash(Path.Combine(tempPath, logicFilename), false);
                string extRefHash = Components.Base.Util.Utility.GetMd5Hash(Path.Combine(tempPath, extRefFilename), false);
                string dnp3Hash = Components.Base.Util.Utility.GetMd5Hash(Path.Combine(tempPath, dnp3FileName), false);

                // Each manifest line is "hash" + two spaces + name, with the .cid line first.
                // SaveReceivedConfiguration depends on that order, and CheckMd5Hash reads only the
                // first token of a line.
                string md5 = string.Format("{0}  {1}\n{2}  {3}\n{4}  {5}\n{6}  {7}", cfgHash, cfgFilename, logicHash, logicFilename, extRefHash, extRefFilename, dnp3Hash, dnp3FileName);

                File.WriteAllText(Path.Combine(tempPath, "md5"), md5);

                // The tar is not gzipped.
                bool created = CreateTar(tarFileName, tempPath);

                // The staging folder is removed whether or not the tar was made.
                Directory.Delete(tempPath, true);

                if (!created)
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error generating tar file", ex);
                return string.Empty;
            }

            // The relative name "cfg.tar" is returned, and it resolves against the current working
            // directory.
            return tarFileName;
        }

        public static bool IsEquipmentAlive(string address, int timeout = 10000)
        {
            Ping ping = new Ping();

            // The timeout is in milliseconds, 10 seconds by default. Exceptions from Ping.Send,
            // such as one for an address it cannot resolve, are not caught here.
            PingReply response = ping.Send(address, timeout);

            //Target IP Address is reachable
            return response.Status == IPStatus.Success;
        }

        public static Dictionary<string, string> GetRecorderTypes()
        {
            // Maps fixed recorder type keys to localized display names.
            return new Dictionary<string, string>() 
            { 
                { "RDRE_WAVEFORM_TYPE", Resources.Waveform}, 
                { "RDRE_DISTURBANCE_TYPE", Resources.Disturbance} 
            };
        }

        public static TimeZoneInfo.AdjustmentRule GetDaylightSavingTime(int year, string timeZone)
        {
            try
            {
                // An unknown time zone id throws TimeZoneNotFoundException, which is logged below,
                // and null is returned.
                TimeZoneInfo info = TimeZoneInfo.FindSystemTimeZoneById(timeZone);
                if (info != null)
                {
                    // Returns the first rule whose start year is at or before the given year and
                    // whose end year is at or after it. Returns null when no rule covers the year.
                    foreach(TimeZoneInfo.AdjustmentRule adjustment in info.GetAdjustmentRules())
                    {
                        if (adjustment.DateStart.Year <= year)
                        {
                            if (adjustment.DateEnd.Year >= year)
                            {
                                return adjustment;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error geting Daylight Saving Time year: {0} timezone: {1}", year, timeZone), ex);
            }

            return null;
        }

        public static string ExecuteCommandInDos(string executable, string arguments)
        {
            var processStartInfo = new ProcessStartInfo
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                FileName = executable,
                Arguments = arguments
            };

            var process = new Process { StartInfo = processStartInfo };

            process.Start();

            // Standard output is read to the end before WaitForExit, so the child cannot stall on
            // a full output pipe while the parent waits. Only standard output is returned.
            var normalOutput = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            return normalOutput;
        }

        public static string GetFileContent(string fileName)
        {
            // Opens the file with the reader's default encoding detection and reads it whole.
            StreamReader fileStreamReader = new StreamReader(fileName);
            string fileContent = fileStreamReader.ReadToEnd();
            if (fileStreamReader != null) fileStreamReader.Close();
            return fileContent;
        }

        public static int GetPrecision(decimal value)
        {
            // ToString uses the current culture, so under a comma decimal separator the text has
            // no '.' and the result is 0.
            if (value.ToString().Contains('.'))
            {
                string[] parts = value.ToString().Split('.');
                if (parts.Length > 1)
                {
                    // Decimals keep trailing zeros: 1.250m prints as "1.250", which gives 3.
                    return parts[1].Length;
                }
            }

            return 0;
        }

        public static LinearGradientBrush GetTextBoxDefaultBorderBrush()
        {
            // With absolute mapping the gradient spans only the first 20 units down from the top.
            // It changes sharply between offsets 0.05 and 0.07, so a thin darker band sits at the
            // top edge.
            return new LinearGradientBrush
            {
                StartPoint = new System.Windows.Point(0, 0),
                EndPoint = new System.Windows.Point(0, 20),
                GradientStops =
                {
                    new GradientStop(Color.FromRgb(171, 173, 179), 0.05),
                    new GradientStop(Color.FromRgb(226, 227, 234), 0.07),
                    new GradientStop(Color.FromRgb(227, 233, 239), 1),
                },
                MappingMode = BrushMappingMode.Absolute,
            };
        }

		public static Dictionary<string, int> GetFirmwareVersion(string version)
        {
            // Major and minor are parsed outside the try block from fixed positions. For
            // "07A09.0-RC2", characters 0–1 give 7 and characters 3–4 give 9, and a malformed
            // prefix throws to the caller.
            int major = int.Parse(version.Substring(0, 2));
            int minor = int.Parse(version.Substring(3, 2));
            int revision = 0;
            int rc = 0;
            string RC = "-RC";

            try
            {
                // Splitting "07A09.0-RC2" on '.' and '-' gives "07A09", "0" and "RC2". Three parts
                // means both a revision and an RC number are present.
                string[] parts = version.Split('.', '-');
                var indexOfDot = version.IndexOf(".");
                var indexOfRC = version.ToUpper().IndexOf(RC);

                //Format 07A09.0-RC2
                if (parts.Length == 3)
                {
                    revision = int.Parse(parts[1]);
                    // The RC number is the text after "-RC", found without regard to case: "RC2"
                    // gives 2.
                    rc = int.Parse(version.Substring(indexOfRC + RC.Length));
                }
                //Format 07A09.0 or 07A09-RC2
                else
                {
                    //Format 07A09.0
                    if (indexOfDot > 0)
                    {
                        // For "07A09.3" there are two parts and the dot is at index 5, so revision
                        // becomes 3.
                        revision = int.Parse(version.Substring(indexOfDot + 1));
                    }

                    //Format 07A09-RC2
                    if (indexOfRC > 0)
                    {
                        // For "07A09-RC2" there is no dot, and the RC marker at index 5 gives rc =
                        // 2.
                        rc = int.Parse(version.Substring(indexOfRC + RC.Length));
                    }
                }
            }
            catch(Exception ex)
            {
                // Parse errors are logged and not thrown. Values parsed before the error are kept,
                // and the rest stay 0.
                logger.Error($"Unable to read correctly the firmware version [{version}], "
                                                       + $"reason: {ex.Message} "
                                                       + $"The firwmare version loaded was [{major:D2}A{minor:D2}.{revision}-RC{rc}]", ex);
            }

            // Callers read the parts by the keys "major", "minor", "revision" and "rc".
            return new Dictionary<string, int> { { "major", major }, { "minor", minor }, { "revision", revision }, { "rc", rc } };
        }

        public static string GetThresholdName(ThresholdObject threshold)
        {
            string cellValue = string.Empty;

            // LevMod 1 means "greater than", and any other value is shown as "less than".
            string greaterLess = threshold.LevMod == 1 ? ">" : "<";
            var type = ColumnsThresholds.GetTypeByName(threshold.Name, threshold.IsDerivative);

            int? index = null;
            string upperChar = string.Empty;

            // Derivative thresholds are looked up in the derivative name table and get a "d"
            // prefix. The others use the general name table.
            if (threshold.IsDerivative)
            {
                upperChar = "d";
                //Normal
                if (ColumnsThresholds.GeneralDerivativesNames[type].Where(p => p.Value == threshold.Name).Count() > 0)
                {
                    // The index is the key of the first entry whose value equals the threshold
                    // name. It selects the header parts and unit for that threshold type.
                    index = ColumnsThresholds.GeneralDerivativesNames[type].Where(p => p.Value == threshold.Name).FirstOrDefault().Key;
                }
            }
            else if (ColumnsThresholds.GeneralNames[type].Where(p => p.Value == threshold.Name).Count() > 0)
            {
                index = ColumnsThresholds.GeneralNames[type].Where(p => p.Value == threshold.Name).FirstOrDefault().Key;
            }

            // If the name is in neither table, the index stays null and an empty string is
            // returned.
            if(index != null)
            {
                // For TGSN nodes the label starts with the node class and instance and takes its
                // unit from the node itself. This branch does not use the "d" prefix or header
                // part 1.
                if (threshold.LnAssociated.lnClass == "TGSN")
                {
                    cellValue = threshold.LnAssociated.lnClass + threshold.LnAssociated.inst
                        + ColumnsThresholds.GeneralHeaderPart2[type][(int)index] + " " + greaterLess + " " + threshold.ValueUI 
                        + " " + GetTransducerChannelUnit(threshold.LnAssociated);
                }
                else
                {
                    // The label is built as prefix + header part 1 + header part 2 + " > " or " <
                    // " + the display value + " " + the table unit.
                    cellValue = upperChar + ColumnsThresholds.GeneralHeaderPart1[type][(int)index] + ColumnsThresholds.GeneralHeaderPart2[type][(int)index] + " " + greaterLess + " " + threshold.ValueUI + " " + ColumnsThresholds.GeneralUnits[type][(int)index];
                }                
            }           

            return cellValue;
        }

        public static string GetTransducerChannelUnit(IEC61850.SCL.tLN node)
        {
            string value = string.Empty;

            try
            {
                // Walks DOI "GenSv", then SDI "units", then DAI "SIUnit", and takes the first Val.
                // A missing GenSv returns an empty string directly.
                var genSv = ((IEC61850.SCL.tAnyLN)node).DOI.FirstOrDefault(o => o.name == "GenSv");

                if(genSv != null)
                {
                    // A missing level below GenSv throws inside the try block. The empty catch
                    // turns that into an empty string.
                    value = genSv.SDI.FirstOrDefault(p => p.name == "units").DAI.FirstOrDefault(o => o.name == "SIUnit").Val[0].Value.ToString();
                }
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// The one logger used by every method above, registered under the name "Util.Utility".
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Util.Utility");
    }
}
