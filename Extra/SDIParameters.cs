/*
 * Reads one setting node of an IEC 61850 SCL model into a ParameterObject, and writes an edited
 * value back into that node. The current value comes from the node's "setMag" SDI. Its minimum,
 * maximum, step size and unit come from the driver's data type templates, looked up under "ASG_"
 * plus the node name. The node "Cor" is stored as a fraction but shown as a percentage. Reading
 * multiplies it by 100 and saving divides by 100, so the two methods must keep the same set of
 * node names and the same factor.
 */
using System;
using System.Globalization;
using System.Linq;
using Components.IEC61850.Util;
using DR60Configurator.Objects;
using DR60DriverBase;
using IEC61850.SCL;
using NLog;

namespace DR60Configurator.Extra
{
    public static class SDIParameters
    {
        /// <summary>
        /// Factor between the fraction stored for "Cor" and the percentage shown to the user, e.g.
        /// a stored 0.95 is shown as 95.
        /// </summary>
        private static readonly decimal baseValue = new decimal(100);
        private static Logger logger = LogManager.GetLogger("DR60Configurator.Model.Utils.SDIParameters");

        /// <summary>
        /// Reads the text through GetParameter and parses it with the invariant culture, allowing
        /// only a sign and a decimal point. Any failure gives 0, including the empty string that
        /// GetParameter returns when nothing is found, so a missing limit shows up as 0 rather than
        /// as an error.
        /// </summary>
        private static decimal GetDecimalParameter(this IDriver driver, string doiName, string daName,
            string bdaName)
        {
            try
            {
                string ret = driver.GetParameter(doiName, daName, bdaName);
                return decimal.Parse(ret, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                    CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static ParameterObject GetSDIParameter(this IDriver driver, tDOI node)
        {
            try
            {
                ParameterObject po = new ParameterObject();

                // Template entries are keyed by this prefix plus the node name, e.g. "ASG_HzRtg".
                string parameterID = "ASG_";
                // These five ratings keep an integer value in the "i" attribute. Every other node
                // is read from the float attribute "f".
                if (node.name == "ARtg" || node.name == "ASecRTG" ||
                    node.name == "VRtg" || node.name == "VSecRTG" ||
                    node.name == "HzRtg")
                {
                    // Takes the first "setMag" SDI, its first DAI named "i" and that DAI's first
                    // Val. If any of these is missing, the indexing throws and the method logs the
                    // error and returns null.
                    po.Value = decimal.Parse(node.SDI.ToList().Where(a => a.name == "setMag").ToList()[0].DAI
                        .ToList().Where(a => a.name == "i").ToList()[0].Val[0].Value);
                    po.Min = driver.GetDecimalParameter(parameterID + node.name, "minVal", "i");
                    po.Max = driver.GetDecimalParameter(parameterID + node.name, "maxVal", "i");
                    po.StepSize = driver.GetDecimalParameter(parameterID + node.name, "stepSize", "i");
                    po.Unit = driver.GetParameter(parameterID + node.name, "units", "SIUnit");
                }
                else
                {
                    // Float text is parsed with the invariant culture, so "0.5" reads the same
                    // under any regional setting.
                    po.Value = decimal.Parse(node.SDI.ToList().Where(a => a.name == "setMag").ToList()[0].DAI
                        .ToList().Where(a => a.name == "f").ToList()[0].Val[0].Value, CultureInfo.InvariantCulture);
                    po.Min = driver.GetDecimalParameter(parameterID + node.name, "minVal", "f");
                    po.Max = driver.GetDecimalParameter(parameterID + node.name, "maxVal", "f");
                    po.StepSize = driver.GetDecimalParameter(parameterID + node.name, "stepSize", "f");
                    po.Unit = driver.GetParameter(parameterID + node.name, "units", "SIUnit");
                }

                if (node.name == "Cor")
                {
                    po.Value = po.Value * baseValue;
                    po.Min = po.Min * baseValue;
                    po.Max = po.Max * baseValue;
                    // The step is rounded to two decimals after scaling, e.g. a step of 0.001
                    // becomes 0.1 and is then formatted as "0.10".
                    po.StepSize = decimal.Parse((po.StepSize * baseValue).ToString("F2"));
                    po.Unit = "%";
                }

                return po;
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and null is returned, so callers must check
                // for null.
                string message = string.Format("Error getting SDI parameters for node {0}.", node.name);
                logger.ErrorException(message, ex);
            }
            return null;
        }

        /// <summary>
        /// Searches the basic templates first and the measurement templates second, and returns the
        /// first value that is not empty. The bdaName argument takes no part in the lookup.
        /// </summary>
        public static string GetParameter(this IDriver driver, string doiName, string daName, string bdaName)
        {
            try
            {
                string parameterValue = SCLObjectManagerBase.GetValueParameterFromDataTypeTemplate(
                    driver.BasicDataTypeTemplates,
                    doiName,
                    daName);
                // An empty result means the basic templates have no such entry.
                if (parameterValue == string.Empty)
                {
                    parameterValue = SCLObjectManagerBase.GetValueParameterFromDataTypeTemplate(
                        driver.MeasurementDataTypeTemplates, doiName, daName);
                }

                return parameterValue;
            }
            catch (Exception)
            {
                // An exception gives the same empty string as a value that was not found.
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the value into the in-memory node, into the same attribute that GetSDIParameter
        /// reads. It returns false only if writing throws.
        /// </summary>
        public static bool SaveSDIParameter(this IDriver driver, tDOI node, string value)
        {
            try
            {
                // For a null node nothing is written, but the method still returns true.
                if (node != null)
                {
                    if (node.name == "ARtg" || node.name == "ASecRTG" ||
                        node.name == "VRtg" || node.name == "VSecRTG" ||
                        node.name == "HzRtg")
                    {
                        node.SDI.ToList().Where(a => a.name == "setMag").ToList()[0].DAI.ToList()
                                .Where(a => a.name == "i").ToList()[0].Val[0].Value =
                            value;
                    }
                    else if (node.name == "Cor")
                    {
                        // Undoes the percentage scaling, e.g. "95" is stored as "0.95". The input
                        // is parsed with the current culture, but the result is written with the
                        // invariant culture.
                        node.SDI.ToList().Where(a => a.name == "setMag").ToList()[0].DAI.ToList()
                                .Where(a => a.name == "f").ToList()[0].Val[0].Value =
                            (decimal.Parse(value) / baseValue).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Any node that is neither a rating nor "Cor" has its text stored into "f"
                        // unchanged.
                        node.SDI.ToList().Where(a => a.name == "setMag").ToList()[0].DAI.ToList()
                                .Where(a => a.name == "f").ToList()[0].Val[0].Value =
                            value;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                string message = string.Format("Error saving SDI parameters for node {0}.", node.name);
                logger.ErrorException(message, ex);
            }
            return false;
        }
    }
}
