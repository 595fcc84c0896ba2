/*
 * RDRE node created with prefix "DISTURBANCE" and type "RDRE_DISTURBANCE_TYPE", taking only the
 * instance; its InRef entries are addressed through DR60Constants.sAddrRDREDisturbance with the
 * key prefix "RDRE_DISTURBANCE".
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;
using System.Collections.Generic;

namespace DR60Configurator.Model.IEC61850
{
    public class RdreDisturbanceLN : RdreWaveformDisturbanceLN
    {
        protected override Dictionary<string, int> sAddrDictionary { get { return DR60Constants.sAddrRDREDisturbance; } }
        protected override string sAddrType { get { return "RDRE_DISTURBANCE"; } }

        public RdreDisturbanceLN(string lnInst) : base("DISTURBANCE", lnInst, "RDRE_DISTURBANCE_TYPE")
        {
        }
    }
}
