using DR60Configurator.Model;
using DR60Configurator.Util;
using System;
using System.Collections.Generic;
using System.IO;
using NLog;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Keeps the kit data in static state shared by the whole process; each successful load
    /// replaces it.
    /// </summary>
    public class LicenseManagement
    {
        private static Logger logger = LogManager.GetLogger("Model.LicenseManagement");
        /// <summary>
        /// Contains the serial number of the device.
        /// </summary>
        public static string Serial { get; set; }

        /// <summary>
        /// Contains the reference to activate the optional functions of the device.
        /// </summary>
        public static string Cortec { get; set; }

        /// <summary>
        /// Loads the Kit information.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static DR60Result LoadInfo(string fileName)
        {
            DR60Result result = DR60Result.Success;
            try
            {
                List<string> lines = new List<string>();

                // Only the first space-separated word of each line is kept: line 1 is the serial
                // and line 2 is Cortec; any later lines are ignored.
                string[] file = File.ReadAllLines(fileName);

                foreach (var line in file)
                {
                    string[] words = line.Split(' ');
                    lines.Add(words[0]);
                }
                
                // A file with fewer than two lines throws here and returns FileError, but Serial
                // may already have been replaced.
                Serial = lines[0];
                Cortec = lines[1];
            }
            catch
            {
                result = DR60Result.FileError;
            }
            return result;
        }
    }
}
