/*
 * Common base for the MMXN statistics logical nodes. It overrides the LNBase address members so
 * they select the DR60Constants.sAddrMMXNStatistics table and the type string "MMXN_STATISTICS",
 * and passes all four naming arguments straight through.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;
using System.Collections.Generic;

namespace DR60Configurator.Model.IEC61850
{
    public class MMXNStatisticsBaseLN : StatisticsBaseLN
    {
        protected override Dictionary<string, int> sAddrDictionary { get { return DR60Constants.sAddrMMXNStatistics; } }
        protected override string sAddrType { get { return "MMXN_STATISTICS"; } }

        public MMXNStatisticsBaseLN(string lnClass, string lnPrefix, string lnInst, string lnType) : base(lnClass, lnPrefix, lnInst, lnType)
        {
        }
    }
}
