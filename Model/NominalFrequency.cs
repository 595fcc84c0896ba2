/*
 * Holds the single nominal system frequency, defaulting to 60. Load reads it from the HzRtg value
 * of the first current or voltage transformer node in the MET device, and Save writes the same
 * value to every analog input. The MET device is looked up once in the constructor, so Load does
 * nothing if no configuration was active at construction time.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Linq;
using Util450 = Components.IEC61850.Util;

namespace DR60Configurator.Model
{
    public class NominalFrequency
    {
        private static Logger logger = LogManager.GetLogger("Model.NominalFrequency");

        private tLDevice metDevice;

        public decimal Value { get; set; }

        public NominalFrequency()
        {
            if (Parameters.ActiveConfiguration != null)
            {
                metDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
            }
            Value = 60;
        }

        public void Load()
        {
            try
            {
                if (metDevice == null)
                {
                    return;
                }
                // Only the first matching node is read, on the assumption that all inputs hold the
                // same rating, which Save enforces.
                var logicalNode = metDevice.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "TCTR" || o.lnClass.ToUpper() == "TVTR");
                if (logicalNode != null)
                {
                    decimal hzRtg = Value;
                    // On a failed parse TryParse sets hzRtg to zero, so Value is only taken from a
                    // successful parse and otherwise keeps its current value.
                    if (decimal.TryParse(Util450.SCLObjectManagerBase.GetDOIValue(logicalNode, "HzRtg"), out hzRtg))
                    {
                        Value = hzRtg;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading Nominal Frequency.", ex);
            }
        }

        public void Save()
        {
            try
            {
                // Every input returned by AnalogCircuits gets the same value; a failure is logged
                // and stops the loop, and MustSave is then not set.
                foreach (tLN logicalNode in AnalogCircuits.GetAllInputs())
                {
                    Components.IEC61850.Util.SCLObjectManagerBase.SetDOIValue(logicalNode, "HzRtg", Value.ToString());
                }
                Parameters.MustSave = true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving Nominal Frequency.", ex);
            }
        }
    }
}
