/*
 * MMXU statistics logical node carrying the full set of data objects. It has six WyeDOI members
 * created with the names A, PhV, W, VA, VAr and PF, and four MvDOI members named TotW, TotVA,
 * TotVAr and TotPF. The address table and type string come from MMXUStatisticsBaseLN, and the
 * constructor adds nothing.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;

namespace DR60Configurator.Model.IEC61850
{
    public class MMXUCompleteStatisticsLN : MMXUStatisticsBaseLN
    {
        protected WyeDOI A = new WyeDOI("A");
        protected WyeDOI Phv = new WyeDOI("PhV");
        protected WyeDOI W = new WyeDOI("W");
        protected WyeDOI VA = new WyeDOI("VA");
        protected WyeDOI VAr = new WyeDOI("VAr");
        protected WyeDOI PF = new WyeDOI("PF");

        protected MvDOI TotW = new MvDOI("TotW");
        protected MvDOI TotVA = new MvDOI("TotVA");
        protected MvDOI TotVAr = new MvDOI("TotVAr");
        protected MvDOI TotPF = new MvDOI("TotPF");

        public MMXUCompleteStatisticsLN(string lnClass, string lnPrefix, string lnInst, string lnType) : base(lnClass, lnPrefix, lnInst, lnType)
        {
        }
    }
}
