/*
 * Abstract base of the MMXN and MMXU statistics nodes declaring the data objects they share. Its
 * public members are NamPlt, ClcSrc (an OrgDOI with an empty source reference), ClcMth, ClcMod,
 * ClcIntvTyp and ClcIntvPer, and it also holds the protected ClcExp status. The MMXN and MMXU
 * subclasses supply the address table and type string.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;

namespace DR60Configurator.Model.IEC61850
{
    public abstract class StatisticsBaseLN : LNBase
    {
        public LplDOI NamPlt = new LplDOI("NamPlt");
        public OrgDOI ClcSrc = new OrgDOI("ClcSrc", "");
        public EngDOI<ClcMthEnum> ClcMth = new EngDOI<ClcMthEnum>("ClcMth");
        public EngDOI<ClcModEnum> ClcMod = new EngDOI<ClcModEnum>("ClcMod");
        public EngDOI<ClcIntvTypEnum> ClcIntvTyp = new EngDOI<ClcIntvTypEnum>("ClcIntvTyp");
        public IngMinMaxStepDOI ClcIntvPer = new IngMinMaxStepDOI("ClcIntvPer");

        //Status
        protected SpsDOI ClcExp = new SpsDOI("ClcExp");

        public StatisticsBaseLN(string lnClass, string lnPrefix, string lnInst, string lnType) : base(lnClass, lnPrefix, lnInst, lnType)
        {
        }
    }
}
