/*
 * Statistics logical node of the MMXN family that adds one MvDOI data object named "Amp" to the
 * members and address settings it inherits from MMXNStatisticsBaseLN.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;

namespace DR60Configurator.Model.IEC61850
{
    public class MMXNCurStatisticsLN : MMXNStatisticsBaseLN
    {
        protected MvDOI Amp = new MvDOI("Amp");

        public MMXNCurStatisticsLN(string lnClass, string lnPrefix, string lnInst, string lnType) : base(lnClass, lnPrefix, lnInst, lnType)
        {
        }
    }
}
