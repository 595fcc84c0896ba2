/*
 * Reads and writes the setMag value of an IEC 61850 SCL data object instance (tDOI) and wraps it
 * as a ParameterObject for editing. GetSDIParameter reads the value from the node itself. It then
 * fetches min, max, step size and unit through GetDecimalParameter and GetParameter. GetParameter
 * searches the driver's basic data type templates first, then the measurement templates. The
 * correction node is shown as a percentage: values are multiplied by 100 on read, and
 * SaveSDIParameter divides by 100 on write. The five rated-value nodes use the integer attribute,
 * and all other nodes use the float32 attribute.
 */
using DR60Configurator.Objects;
using IEC61850.SCL;
using NLog;
using System;
using System.Globalization;
using System.Linq;
using Drivers = DR60Configurator.Driver;
using Model = DR60Configurator.Model;

namespace DR60Configurator.Model.Utils
{
    public static class SDIParameters
    {
        /// <summary>
        /// Factor between the stored fraction and the percentage shown for the correction node; for
        /// example, a stored 0.05 is shown as 5.
        /// </summary>
        private static readonly decimal baseValue = 100M;
        private static Logger logger = LogManager.GetLogger("DR60Configurator.Model.Utils.SDIParameters");

        public static ParameterObject GetSDIParameter(this Drivers.IDriver driver, tDOI node)
        {
            try
            {
                ParameterObject parameterObject = new ParameterObject();
                // Every template lookup name is this prefix followed by the node name, giving
                // "ASG_" plus the name.
                string ldInst = string.Format("{0}_", "ASG");
                // These five rated nodes keep their value in the integer attribute, which is
                // parsed with the current culture.
                if (node.name == Model.Constants.RATED_CURRENT_PRIMARY_NAME || node.name == Model.Constants.RATED_CURRENT_SECODNARY_NAME ||
                    node.name == Model.Constants.RATED_VOLTAGE_PRIMARY_NAME || node.name == Model.Constants.RATED_VOLTAGE_SECODNARY_NAME ||
                    node.name == Model.Constants.RATED_FREQUENCY_NAME)
                {
                    // The first matching SDI and DAI are taken; if none exists, indexing throws
                    // and the method returns null through the catch.
                    parameterObject.Value = decimal.Parse(node.SDI.Where(a => a.name == Model.Constants.SDI_SETMAG).ToList()[0].DAI.Where(a => a.name == Model.Constants.DAI_INT).ToList()[0].Val[0].Value);
                    parameterObject.Min = GetDecimalParameter(driver, ldInst + node.name, Model.Constants.DAI_MIN, Model.Constants.DAI_INT);
                    parameterObject.Max = GetDecimalParameter(driver, ldInst + node.name, Model.Constants.DAI_MAX, Model.Constants.DAI_INT);
                    parameterObject.StepSize = GetDecimalParameter(driver, ldInst + node.name, Model.Constants.DAI_STEPSIZE, Model.Constants.DAI_INT);
                    parameterObject.Unit = GetParameter(driver, ldInst + node.name, Model.Constants.DAI_UNITS, Model.Constants.DAI_SIUNIT_STRUCT);
                }
                else
                {
                    // Float values are parsed with the invariant culture, so "0.05" reads
                    // correctly whatever the UI culture is.
                    parameterObject.Value = decimal.Parse(node.SDI.Where(a => a.name == Model.Constants.SDI_SETMAG).ToList()[0].DAI.Where(a => a.name == Model.Constants.DAI_FLOAT32).ToList()[0].Val[0].Value, CultureInfo.InvariantCulture);
                    parameterObject.Min = GetDecimalParameter(driver, ldInst + node.name, Model.Constants.DAI_MIN, Model.Constants.DAI_FLOAT32);
                    parameterObject.Max = GetDecimalParameter(driver, ldInst + node.name, Model.Constants.DAI_MAX, Model.Constants.DAI_FLOAT32);
                    parameterObject.StepSize = GetDecimalParameter(driver, ldInst + node.name, Model.Constants.DAI_STEPSIZE, Model.Constants.DAI_FLOAT32);
                    parameterObject.Unit = GetParameter(driver, ldInst + node.name, Model.Constants.DAI_UNITS, Model.Constants.DAI_SIUNIT_STRUCT);
                }
                // Runs after either branch; for example, Value 0.05 becomes 5 and StepSize 0.001
                // becomes 0.1, formatted as "0.10" and parsed back as 0.10.
                if (node.name == Model.Constants.CORRECTION_NAME)
                {
                    parameterObject.Value = parameterObject.Value * baseValue;
                    parameterObject.Min = parameterObject.Min * baseValue;
                    parameterObject.Max = parameterObject.Max * baseValue;
                    // F2 rounds the scaled step to two decimals; formatting and parsing both use
                    // the current culture, so the text round-trips.
                    parameterObject.StepSize = decimal.Parse((parameterObject.StepSize * baseValue).ToString("F2"));
                    parameterObject.Unit = Model.Constants.PERCENT;
                }
                return parameterObject;
            }
            catch (Exception ex)
            {
                string message = string.Format("Error getting SDI parameters for node {0}.", node.name);
                // Any failure is logged and null is returned, so callers must handle a null
                // result.
                logger.ErrorException(message, ex);
            }
            return null;
        }

        /// <summary>
        /// A missing or unparsable template value yields 0. Only a decimal point and a leading sign
        /// are accepted, so "-1.5" gives -1.5, while "1e3" or "1,000" gives 0.
        /// </summary>
        private static decimal GetDecimalParameter(this Drivers.IDriver driver, string doiName, string daName, string bdaName)
        {
            try
            {
                return decimal.Parse(GetParameter(driver, doiName, daName, bdaName), NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0M;
            }
        }

        public static string GetParameter(this Drivers.IDriver driver, string doiName, string daName, string bdaName)
        {
            try
            {
                // If no value is found in the basic templates, the result is empty and the
                // measurement templates are searched next; an exception returns an empty string.
                string parameterValue = Components.IEC61850.Util.SCLObjectManagerBase.GetValueParameterFromDataTypeTemplate(driver.BasicDataTypeTemplates, doiName, daName); ;
                if (parameterValue == string.Empty)
                {
                    parameterValue = Components.IEC61850.Util.SCLObjectManagerBase.GetValueParameterFromDataTypeTemplate(driver.MeasurementDataTypeTemplates, doiName, daName);
                }
                return parameterValue;
            }
            catch 
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Writes into the in-memory node only. A null node writes nothing but still returns true.
        /// </summary>
        public static bool SaveSDIParameter(this Drivers.IDriver driver, tDOI node, string value)
        {
            try
            {
                if (node != null)
                {
                    if (node.name == Model.Constants.RATED_CURRENT_PRIMARY_NAME || node.name == Model.Constants.RATED_CURRENT_SECODNARY_NAME ||
                        node.name == Model.Constants.RATED_VOLTAGE_PRIMARY_NAME || node.name == Model.Constants.RATED_VOLTAGE_SECODNARY_NAME ||
                        node.name == Model.Constants.RATED_FREQUENCY_NAME)
                    {
                        // Integer nodes store the text exactly as given, without parsing.
                        node.SDI.Where(a => a.name == Model.Constants.SDI_SETMAG).ToList()[0].DAI.Where(a => a.name == Model.Constants.DAI_INT).ToList()[0].Val[0].Value = value;
                    }
                    else if (node.name == Model.Constants.CORRECTION_NAME)
                    {
                        // Divides the shown percentage back to the stored fraction; the input is
                        // parsed with the current culture and the result written with the invariant culture.
                        node.SDI.Where(a => a.name == Model.Constants.SDI_SETMAG).ToList()[0].DAI.Where(a => a.name == Model.Constants.DAI_FLOAT32).ToList()[0].Val[0].Value = ((decimal.Parse(value)/ baseValue)).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // The input is parsed in the current culture and stored in invariant form;
                        // for example, "1,5" in a comma-decimal culture is stored as "1.5".
                        node.SDI.Where(a => a.name == Model.Constants.SDI_SETMAG).ToList()[0].DAI.Where(a => a.name == Model.Constants.DAI_FLOAT32).ToList()[0].Val[0].Value = decimal.Parse(value).ToString(CultureInfo.InvariantCulture);
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                string message = string.Format("Error saving SDI parameters for node {0}.", node.name);
                // Parse or lookup failures are logged and reported as false instead of being
                // thrown.
                logger.ErrorException(message, ex);
            }
            return false;
        }

    }
}
