using DR60Configurator.Util;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Holds one PMU window table at a time in static properties, so every ReadData call replaces
    /// the previous table for all callers.
    /// </summary>
    public class PMUWindow
    {

        private const int FILE_LINES_NUMBER = 8;

        /// <summary>
        /// Window name
        /// </summary>
        public static string WindowName { get; private set; }

        /// <summary>
        /// Number of samples in the window
        /// </summary>
        public static int NumberOfSamples { get; private set; }

        /// <summary>
        /// Window coefficients
        /// </summary>
        public static List<double> WindowCoefficients { get; private set; }

        /// <summary>
        /// Angle correction table
        /// </summary>
        public static List<double> AngleCoefficients { get; private set; }

        /// <summary>
        /// Module correction table
        /// </summary>
        public static List<double> ModuleCoefficients { get; private set; }

        /// <summary>
        /// Uniform linear interpolation for module results
        /// </summary>
        public static List<double> LinearModuleCorrection { get; private set; }

        /// <summary>
        /// Uniform linear interpolation of the results of frequency
        /// </summary>
        public static List<double> LinearFrequencyCorrection { get; private set; }

        /// <summary>
        /// Window type
        /// </summary>
        public static int WindowType { get; private set; }

        #region Private

        /// <summary>
        /// Read the PMU window of resource data.
        /// </summary>
        public static DR60Result ReadData(string classType, int frequency, int frameRate, decimal sampleRate)
        {
            // Any failure, including a missing resource (GetString gives null and Split then
            // throws) or a bad integer line, is logged and turned into INVALID.
            try
            {
                // Cleared first so that a failed read leaves empty values rather than a mix of old
                // and new tables.
                ClearValues();

                char delimiter = ',';

                // Resource key built from the arguments, e.g. class "P", 60 Hz, 30 fps, sample
                // rate 16 gives "P_60hz_30fps_16ppc"; the decimal is formatted with the current
                // culture.
                string resourceClassName = string.Format("{0}_{1}hz_{2}fps_{3}ppc", classType, frequency, frameRate, sampleRate);
                string[] resoures = Properties.PMUWindowFiles.ResourceManager.GetString(resourceClassName).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // Blank lines are dropped by the split, so exactly eight non-empty lines are
                // required: name, sample count, five coefficient rows, window type.
                if (resoures.Length != FILE_LINES_NUMBER)
                {
                    logger.Error(string.Format("Error reading the {0} resource file. The file there is not the expected lines number.", resourceClassName));
                    return DR60Result.INVALID;
                }

                WindowName = resoures[0];
                NumberOfSamples = int.Parse(resoures[1]);

                WindowCoefficients = GetValues(resoures[2].Split(delimiter));
                AngleCoefficients = GetValues(resoures[3].Split(delimiter));
                ModuleCoefficients = GetValues(resoures[4].Split(delimiter));
                LinearModuleCorrection = GetValues(resoures[5].Split(delimiter));
                LinearFrequencyCorrection = GetValues(resoures[6].Split(delimiter));

                WindowType = int.Parse(resoures[7]);

                return DR60Result.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error reading PMU window file.", ex);
                return DR60Result.INVALID;
            }
        }

        /// <summary>
        /// Tokens that do not parse as doubles are skipped silently, so a row may come back shorter
        /// than its source line; parsing uses the invariant culture.
        /// </summary>
        private static List<double> GetValues(string[] values)
        {
            double number = 0.0;
            return values.Where(value => double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number)).Select(value => number).ToList();
        }

        private static void ClearValues()
        {
            WindowName = string.Empty;
            NumberOfSamples = 0;
            WindowType = 0;
            // All five lists share one empty instance; the properties have private setters, but a
            // caller adding to one list would see it in all of them.
            List<double> list = new List<double>();
            LinearFrequencyCorrection = list;
            LinearModuleCorrection = list;
            ModuleCoefficients = list;
            AngleCoefficients = list;
            WindowCoefficients = list;
        }

        #endregion

        #region Private variables

        /// <summary>
        /// the logger class.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.PMUWindow");

        #endregion
    }
}
