/*
 * RDRE node with prefix "TREND" and type "RDRE_TREND_TYPE" that adds the public Mod, MaxTmms,
 * ClcIntvTyp and ClcIntvPer data objects to the inherited ones. RdreBaseLN.UpdateInRef addresses
 * its InRef entries through sAddrRDRETrend, looking up the key "RDRE_TREND_ADDR".
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;
using System.Collections.Generic;

namespace DR60Configurator.Model.IEC61850
{
    public class RdreTrendLN : RdreBaseLN
    {
        //Control
        public EncDOI<valModEnum> Mod = new EncDOI<valModEnum>("Mod");
        public IngMinMaxStepDOI MaxTmms = new IngMinMaxStepDOI("MaxTmms");
        //MMXU Statistics
        public EngDOI<ClcIntvTypEnum> ClcIntvTyp = new EngDOI<ClcIntvTypEnum>("ClcIntvTyp");
        public IngMinMaxStepDOI ClcIntvPer = new IngMinMaxStepDOI("ClcIntvPer");

        protected override Dictionary<string, int> sAddrDictionary { get { return DR60Constants.sAddrRDRETrend; } }
        protected override string sAddrType { get { return "RDRE_TREND"; } }

        public RdreTrendLN(string lnInst) : base("TREND", lnInst, "RDRE_TREND_TYPE")
        {
        }
    }
}
