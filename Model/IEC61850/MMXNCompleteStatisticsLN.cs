/*
 * Models a statistics logical node that extends MMXNStatisticsBaseLN with six measured-value data
 * objects, each an MvDOI created from its data object name. The constructor only passes its four
 * identifiers through to the base unchanged.
 */
using DR60Configurator.Util;

namespace DR60Configurator.Model.IEC61850
{
    public class MMXNCompleteStatisticsLN : MMXNStatisticsBaseLN
    {
        /// <summary>
        /// These fields are protected, so only subclasses can reach them, and each instance builds
        /// its own set.
        /// </summary>
        protected Components.IEC61850.Base.MvDOI Amp = new Components.IEC61850.Base.MvDOI("Amp");
        protected Components.IEC61850.Base.MvDOI Vol = new Components.IEC61850.Base.MvDOI("Vol");
        protected Components.IEC61850.Base.MvDOI Watt = new Components.IEC61850.Base.MvDOI("Watt");
        protected Components.IEC61850.Base.MvDOI VolAmp = new Components.IEC61850.Base.MvDOI("VolAmp");
        protected Components.IEC61850.Base.MvDOI VolAmpr = new Components.IEC61850.Base.MvDOI("VolAmpr");
        protected Components.IEC61850.Base.MvDOI PwrFact = new Components.IEC61850.Base.MvDOI("PwrFact");


        #region constructors
        public MMXNCompleteStatisticsLN(string lnClass, string lnPrefix, string lnInst, string lnType)
            : base(lnClass, lnPrefix, lnInst, lnType)
        { }
        #endregion
    }
}
