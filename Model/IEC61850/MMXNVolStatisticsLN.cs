using DR60Configurator.Util;

namespace DR60Configurator.Model.IEC61850
{
    /// <summary>
    /// General class for statistics LNs, which contain a Vol DO.
    /// </summary>
    public class MMXNVolStatisticsLN : MMXNStatisticsBaseLN
    {
        /// <summary>
        /// The string passed in is the data object name, matching the field name; each instance of
        /// this node gets its own object.
        /// </summary>
        protected Components.IEC61850.Base.MvDOI Vol = new Components.IEC61850.Base.MvDOI("Vol");

        #region constructors
        /// <summary>
        /// All four arguments go unchanged to the base constructor; this class adds only the Vol
        /// object.
        /// </summary>
        public MMXNVolStatisticsLN(string lnClass, string lnPrefix, string lnInst, string lnType)
            : base(lnClass, lnPrefix, lnInst, lnType)
        { }
        #endregion
    }
}
