/*
 * Abstract layer between RdreBaseLN and the waveform and disturbance nodes that adds the
 * IngUnitsDOI settings PerTrgTms and PerTrgStrs and forwards prefix, instance and type unchanged.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;

namespace DR60Configurator.Model.IEC61850
{
    public abstract class RdreWaveformDisturbanceLN : RdreBaseLN
    {
        //Configuration
        public IngUnitsDOI PerTrgTms = new IngUnitsDOI("PerTrgTms");
        public IngUnitsDOI PerTrgStrs = new IngUnitsDOI("PerTrgStrs");

        public RdreWaveformDisturbanceLN(string prefix, string lnInst, string lnType) : base(prefix, lnInst, lnType)
        {
        }
    }
}
