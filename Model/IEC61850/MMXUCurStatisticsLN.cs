/*
 * MMXU statistics logical node limited to a single WyeDOI named "A"; everything else, including
 * the address table and type string, comes from MMXUStatisticsBaseLN.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;

namespace DR60Configurator.Model.IEC61850
{
    public class MMXUCurStatisticsLN : MMXUStatisticsBaseLN
    {
        protected WyeDOI A = new WyeDOI("A");

        public MMXUCurStatisticsLN(string lnClass, string lnPrefix, string lnInst, string lnType) : base(lnClass, lnPrefix, lnInst, lnType)
        {
        }
    }
}
