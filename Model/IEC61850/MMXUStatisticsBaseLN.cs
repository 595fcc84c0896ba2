/*
 * Common base for the MMXU statistics logical nodes. It overrides the LNBase address members so
 * they select DR60Constants.sAddrMMXUStatistics and the type string "MMXU_STATISTICS", and
 * forwards the four naming arguments unchanged.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;
using System.Collections.Generic;

namespace DR60Configurator.Model.IEC61850
{
    public class MMXUStatisticsBaseLN : StatisticsBaseLN
    {
        protected override Dictionary<string, int> sAddrDictionary { get { return DR60Constants.sAddrMMXUStatistics; } }
        protected override string sAddrType { get { return "MMXU_STATISTICS"; } }

        public MMXUStatisticsBaseLN(string lnClass, string lnPrefix, string lnInst, string lnType) : base(lnClass, lnPrefix, lnInst, lnType)
        {
        }
    }
}
