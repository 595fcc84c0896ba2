/*
 * Wraps the settings of a logical node in the "MET" logical device as SDIParameter objects; the
 * node is TCTR instance 1 unless a subclass reassigns the lnClass and instance fields. Static
 * helpers read ratio limits from the active driver's "ASG_Rat" data type template and fall back to
 * constants. Load finds the node once and binds NominalFrequency to HzRtg and RatioValue to Rat,
 * while Save writes all three parameters back, so NominalValue has to be assigned elsewhere first.
 * The Create methods build new DOIs whose short addresses join service type, node address, data
 * object address and 0 with '|'.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NLog;

namespace DR60Configurator.Model
{
    public class TXTRInput
    {
        private static Logger logger = LogManager.GetLogger("Model.TXTRInputs");

        /// <summary>
        /// A count of decimal places rather than a step value: GetRatioStepSize returns digits, and
        /// 6 gives the format "F6".
        /// </summary>
        protected const int DEFAULT_RATIO_STEP_SIZE = 6;
        protected static readonly decimal DEFAULT_FREQUENCY = 60;
        protected const bool DEFAULT_IS_SYNTHESIZED = false;
        protected const int DEFAULT_SYNTH_ID = 0;
        protected static readonly decimal DEFAULT_CORRECTION = 0.0000m;
        public static readonly decimal DEFAULT_RATIO_MINIMUM = 1;
        public static readonly decimal DEFAULT_RATIO_MAXIMUM = 1000000;

        #region properties
        public SDIParameter NominalFrequency { get; set; }
        public SDIParameter NominalValue { get; set; }
        public SDIParameter RatioValue { get; set; }
        #endregion

        #region protected fields
        /// <summary>
        /// Cached node; once it is set, Load no longer searches the MET device.
        /// </summary>
        protected tLN logicalNode = null;
        protected string instance = "1";
        protected string lnClass = "TCTR";
        #endregion

        #region public methods
        /// <summary>
        /// Returns 60 unless an active configuration exists and the first TCTR or TVTR node of the
        /// MET device, compared ignoring case, has a value in HzRtg.
        /// </summary>
        public static decimal GetNominalFrequency()
        {
            decimal frequency = DEFAULT_FREQUENCY;

            if (Parameters.ActiveConfiguration != null)
            {
                tLN logicalNode = Parameters.ActiveConfiguration.GetLDevice("MET").LN.FirstOrDefault(o => o.lnClass.ToUpper() == "TCTR".ToUpper() || o.lnClass.ToUpper() == "TVTR".ToUpper());
                if (logicalNode == null)
                {
                    return frequency;
                }
                SDIParameter param = new SDIParameter(logicalNode, string.Empty, "HzRtg");

                if (param != null)
                {
                    if (param.ParameterValue.HasValue)
                    {
                        frequency = param.ParameterValue.Value;
                    }
                }
            }

            return frequency;
        }

        /// <summary>
        /// Reads the first minVal value of the "ASG_Rat" template. A missing template returns 1
        /// silently, while any exception during the read, such as a missing attribute or unparsable
        /// text, is logged and also yields 1.
        /// </summary>
        public static decimal GetRatioMinimumValue()
        {
            decimal value = DEFAULT_RATIO_MINIMUM;
            try
            {
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == "ASG_Rat");
                if (doType != null)
                {
                    // The template is written with '.' as the separator, so it is parsed with the
                    // invariant culture regardless of the current locale.
                    value = decimal.Parse(doType.DA.FirstOrDefault(o => o.name == "minVal").Val[0].Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                value = DEFAULT_RATIO_MINIMUM;
                logger.ErrorException("Error loading Ratio minimum value from data type template. The default value was defined.", ex);
            }

            return value;
        }

        /// <summary>
        /// Same lookup on the maxVal attribute; the literal assigned in the catch block equals
        /// DEFAULT_RATIO_MAXIMUM.
        /// </summary>
        public static decimal GetRatioMaximumValue()
        {
            decimal value = DEFAULT_RATIO_MAXIMUM;
            try
            {
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == "ASG_Rat");
                if (doType != null)
                {
                    value = decimal.Parse(doType.DA.FirstOrDefault(o => o.name == "maxVal").Val[0].Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                value = 1000000;
                logger.ErrorException("Error loading Ratio maximum value from data type template. The default value was defined.", ex);
            }

            return value;
        }

        public static int GetRatioStepSize()
        {
            int stepSize = DEFAULT_RATIO_STEP_SIZE;
            try
            {
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == "ASG_Rat");
                if (doType != null)
                {
                    // Counts the characters after the first '.' of the stepSize text, so
                    // "0.000001" gives 6 and "0.5" gives 1. Text without a '.' has no second
                    // element, throws, and falls back to 6.
                    stepSize = doType.DA.FirstOrDefault(o => o.name == "stepSize").Val[0].Value.Split('.')[1].Length;
                }
            }
            catch (Exception ex)
            {
                stepSize = DEFAULT_RATIO_STEP_SIZE;
                logger.ErrorException("Error loading Ratio step size from data type template. The default value was defined.", ex);
            }

            return stepSize;
        }

        /// <summary>
        /// Builds a fixed-point format string from the step size; with 6 it is "F6", so 2.5m
        /// formats as "2.500000".
        /// </summary>
        public static string GetRatioFormat()
        {
            return "F" + GetRatioStepSize().ToString();
        }

        /// <summary>
        /// Saves in the order frequency, nominal value, ratio; every property must be set
        /// beforehand, and Load does not set NominalValue.
        /// </summary>
        public void Save()
        {
            NominalFrequency.Save();
            NominalValue.Save();
            RatioValue.Save();
        }
        #endregion

        #region protected methods
        /// <summary>
        /// The lookup runs only with an active configuration and no cached node, using lnClass and
        /// instance without a prefix. Both parameters are recreated on every call from whatever
        /// logicalNode holds at that point.
        /// </summary>
        protected void Load()
        {
            if (Parameters.ActiveConfiguration != null && logicalNode == null)
            {
                tLDevice ld = Parameters.ActiveConfiguration.GetLDevice("MET");
                logicalNode = SCLObjectManagerBase.GetLN(ld, lnClass, instance);
            }
            NominalFrequency = new SDIParameter(logicalNode, string.Empty, "HzRtg");
            RatioValue = new SDIParameter(logicalNode, string.Empty, "Rat");
        }

        /// <summary>
        /// Reads minVal from the template whose id is doName, returning defaultValue when the
        /// template is absent or the read throws; failures are logged with doName.
        /// </summary>
        protected static decimal NominalValueMinimumValue(string doName, decimal defaultValue)
        {
            decimal value = defaultValue;
            try
            {
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == doName);
                if (doType != null)
                {
                    value = decimal.Parse(doType.DA.FirstOrDefault(o => o.name == "minVal").Val[0].Value);
                }
            }
            catch (Exception ex)
            {
                value = defaultValue;
                logger.ErrorException(string.Format("Error loading Nominal Value minimum value of {0} from data type template. The default value was defined.", doName), ex);
            }

            return value;
        }

        /// <summary>
        /// Counterpart of NominalValueMinimumValue for maxVal, with the same fallback and logging.
        /// </summary>
        protected static decimal NominalValueMaximumValue(string doName, decimal defaultValue)
        {
            decimal value = defaultValue;
            try
            {
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == doName);
                if (doType != null)
                {
                    value = decimal.Parse(doType.DA.FirstOrDefault(o => o.name == "maxVal").Val[0].Value);
                }
            }
            catch (Exception ex)
            {
                value = defaultValue;
                logger.ErrorException(string.Format("Error loading Nominal Value maximum value of {0} from data type template. The default value was defined.", doName), ex);
            }

            return value;
        }

        /// <summary>
        /// Builds HzRtg as a DOI holding an SDI setMag with one DAI "i". For lnAddress 4, the short
        /// address is the integer SET_MAG value, then 4, DR60Constants.DOI_HZRTG_ADDR and 0, joined
        /// with '|'.
        /// </summary>
        protected static tDOI CreateDOIHzRtg(int lnAddress, string value)
        {
            tDAI da_setMag = SCLObjectManagerBase.CreateDAI("i", string.Format("{0}|{1}|{2}|{3}", (int)DataAttributeServiceType.SET_MAG, lnAddress, DR60Constants.DOI_HZRTG_ADDR, 0), null, value, null);
            tSDI sdi = SCLObjectManagerBase.CreateSDI("setMag", null, new List<tDAI>() { da_setMag }, null);

            return SCLObjectManagerBase.CreateDOI("HzRtg", null, new List<tSDI>() { sdi }, null);
        }

        /// <summary>
        /// Same shape as CreateDOIHzRtg, but the data object is Rat and the value goes into the
        /// floating-point member "f" of setMag.
        /// </summary>
        protected static tDOI CreateDOIRat(int lnAddress, string value)
        {
            tDAI da_setMag = SCLObjectManagerBase.CreateDAI("f", string.Format("{0}|{1}|{2}|{3}", (int)DataAttributeServiceType.SET_MAG, lnAddress, DR60Constants.DOI_RAT_ADDR, 0), null, value, null);
            tSDI sdi = SCLObjectManagerBase.CreateSDI("setMag", null, new List<tDAI>() { da_setMag }, null);

            return SCLObjectManagerBase.CreateDOI("Rat", null, new List<tSDI>() { sdi }, null);
        }

        /// <summary>
        /// Same shape as CreateDOIRat for Cor; the interpolated string yields the same four-part
        /// '|' address as string.Format.
        /// </summary>
        protected static tDOI CreateDOICor(int lnAddress, string value)
        {
            tDAI da_setMag = SCLObjectManagerBase.CreateDAI("f", $"{(int)DataAttributeServiceType.SET_MAG}|{lnAddress}|{DR60Constants.DOI_COR_ADDR}|0", null, value, null);
            tSDI sdi = SCLObjectManagerBase.CreateSDI("setMag", null, new List<tDAI>() { da_setMag }, null);

            return SCLObjectManagerBase.CreateDOI("Cor", null, new List<tSDI>() { sdi }, null);
        }

        /// <summary>
        /// Unlike the setMag builders, the DAI setVal sits directly under the DOI with no SDI,
        /// passed as the last argument, yet its address still uses the SET_MAG service type.
        /// </summary>
        protected static tDOI CreateDOID(int lnAddress, string value)
        {
            tDAI da = SCLObjectManagerBase.CreateDAI("setVal", $"{(int)DataAttributeServiceType.SET_MAG}|{lnAddress}|{DR60Constants.DOI_D_ADDR}|0", null, value, null);
            return SCLObjectManagerBase.CreateDOI("D", null, null, new List<tDAI>() { da });
        }

        /// <summary>
        /// Same shape as CreateDOID for SynId, with DR60Constants.DOI_SYNID_ADDR as the data object
        /// address.
        /// </summary>
        protected static tDOI CreateDOISynId(int lnAddress, string value)
        {
            tDAI da = SCLObjectManagerBase.CreateDAI("setVal", $"{(int)DataAttributeServiceType.SET_MAG}|{lnAddress}|{DR60Constants.DOI_SYNID_ADDR}|0", null, value, null);
            return SCLObjectManagerBase.CreateDOI("SynId", null, null, new List<tDAI>() { da });
        }
        #endregion
    }
}
