/*
 * Models a statistics logical node whose StatisticsBaseLN overrides supply the TGSN address
 * dictionary from DR60Constants and the fixed type tag "TGSN_STATISTICS".
 */
using DR60Configurator.Util;
using System.Collections.Generic;

namespace DR60Configurator.Model.IEC61850
{
    public class TGSNStatisticsLN : StatisticsBaseLN
    {
        protected override Dictionary<string, int> sAddrDictionary
        {
            get { return DR60Constants.sAddrTGSNStatistics; }
        }

        protected override string sAddrType
        {
            get { return "TGSN_STATISTICS"; }
        }


        /// <summary>
        /// Public, unlike the MMXN statistics fields, and carries units through MvUnitsDOI.
        /// </summary>
        public Components.IEC61850.Base.MvUnitsDOI GenMv = new Components.IEC61850.Base.MvUnitsDOI("GenMv");

        #region constructors
        public TGSNStatisticsLN(string lnClass, string lnPrefix, string lnInst, string lnType)
            : base(lnClass, lnPrefix, lnInst, lnType)
        { }
        #endregion

    }
}
