/*
 * RDRE node built with prefix "WAVEFORM" and type "RDRE_WAVEFORM_TYPE", inheriting PerTrgTms and
 * PerTrgStrs; InRef addresses come from sAddrRDREWaveform under the key "RDRE_WAVEFORM_ADDR".
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;
using System.Collections.Generic;

namespace DR60Configurator.Model.IEC61850
{
    public class RdreWaveformLN : RdreWaveformDisturbanceLN
    {
        protected override Dictionary<string, int> sAddrDictionary { get { return DR60Constants.sAddrRDREWaveform; } }
        protected override string sAddrType { get { return "RDRE_WAVEFORM"; } }

        public RdreWaveformLN(string lnInst) : base("WAVEFORM", lnInst, "RDRE_WAVEFORM_TYPE")
        {
        }
    }
}
