/*
 * Builds IEC 61850 SCL instance objects (tDOI and tSDI) for a measurement logical node by passing
 * fixed data object names and caller-supplied addresses to SCLObjectManagerBase. Most methods are
 * thin wrappers: the address arguments pass through in order, and only the name and a few
 * constants are filled in here. CreateSequence is the one method that assembles several pieces
 * itself. It also reads global state, the active configuration in Parameters, to decide what it
 * builds.
 */
using Components.IEC61850.Util;
using DR60Configurator.Extra;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;

namespace DR60Configurator.Model
{
    public static class MMXXBase
    {
        private static Logger logger = LogManager.GetLogger("DR60Configurator.Model.MMXXBase");
        /// <summary>
        /// The data object address is fixed at 1 here, while the setting methods further down take
        /// it from the caller. The trailing 0 is passed unchanged to CreateDOIWithOneDAI.
        /// </summary>
        public static tDOI CreateIntIdDOI(Int32 lnAddr, Int32 dataIndex, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("IntId", "setVal", daValue, lnAddr, dataIndex, 1, 0);
        }
        /// <summary>
        /// Same as CreateIntIdDOI but with the data object address fixed at 2, so the two
        /// identifiers get different addresses.
        /// </summary>
        public static tDOI CreateBaseIdDOI(Int32 lnAddr, Int32 dataIndex, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("BaseId", "setVal", daValue, lnAddr, dataIndex, 2, 0);
        }
        /// <summary>
        /// Hz and HzRte both go through CreateDOIWithInstMag and differ only in the name, so
        /// callers keep them apart by the addresses they pass.
        /// </summary>
        public static tDOI CreateHzDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, Int32 instMagFAddr, Int32 qAddr, Int32 tAddr)
        {
            return SCLObjectManagerBase.CreateDOIWithInstMag("Hz", lnAddr, dataIndex, doAddr, instMagFAddr, qAddr, tAddr);
        }
        public static tDOI CreateHzRteDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, Int32 instMagFAddr, Int32 qAddr, Int32 tAddr)
        {
            return SCLObjectManagerBase.CreateDOIWithInstMag("HzRte", lnAddr, dataIndex, doAddr, instMagFAddr, qAddr, tAddr);
        }
        /// <summary>
        /// Vol and Amp both go through CreateDOIWithCVal with the same literal last argument;
        /// change it in both places to keep them alike.
        /// </summary>
        public static tDOI CreateVolDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, Int32 magAddr, Int32 angAddr, Int32 qAddr, Int32 tAddr)
        {
            return SCLObjectManagerBase.CreateDOIWithCVal("Vol", lnAddr, dataIndex, doAddr, magAddr, angAddr, qAddr, tAddr, "w6");
        }
        public static tDOI CreateAmpDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, Int32 magAddr, Int32 angAddr, Int32 qAddr, Int32 tAddr)
        {
            return SCLObjectManagerBase.CreateDOIWithCVal("Amp", lnAddr, dataIndex, doAddr, magAddr, angAddr, qAddr, tAddr, "w6");
        }
        public static tDOI CreateClcMthDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("ClcMth", "setVal", daValue, lnAddr, dataIndex, doAddr, 0);
        }
        public static tDOI CreateClcModDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("ClcMod", "setVal", daValue, lnAddr, dataIndex, doAddr, 0);
        }
        public static tDOI CreateClcIntvTypDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("ClcIntvTyp", "setVal", daValue, lnAddr, dataIndex, doAddr, 0);
        }
        public static tDOI CreateClcIntvPerDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("ClcIntvPer", "setVal", daValue, lnAddr, dataIndex, doAddr, 0);
        }
        public static tDOI CreateWinWidDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("WinWid", "setVal", daValue, lnAddr, dataIndex, doAddr, 0);
        }
        public static tDOI CreateWinTypDOI(Int32 lnAddr, Int32 dataIndex, Int32 doAddr, string daValue)
        {
            return SCLObjectManagerBase.CreateDOIWithOneDAI("WinTyp", "setVal", daValue, lnAddr, dataIndex, doAddr, 0);
        }
        /// <summary>
        /// Assembles one SDI that holds a magnitude/angle SDI, built with the flag true and
        /// monAddr. It also holds the DAIs from CreateQDAI and CreateTDAI, in that order.
        /// </summary>
        public static tSDI CreateSequence(string sdiName, string cValName, Int32 lnAddr, Int32 dataIndex, Int32 doAddr, Int32 magAddr, Int32 angAddr, Int32 qAddr, Int32 tAddr, string monAddr = "", string seqAddr = "", string seqName = "")
        {
            List<tSDI> sdis = new List<tSDI> { SCLObjectManagerBase.CreateMagAngSDI(cValName, lnAddr, dataIndex, doAddr, magAddr, angAddr, true, monAddr) };

            List<tDAI> dais = new List<tDAI> { SCLObjectManagerBase.CreateQDAI(lnAddr, dataIndex, doAddr, qAddr), SCLObjectManagerBase.CreateTDAI(lnAddr, dataIndex, doAddr, tAddr)};

            // A third DAI is added only when the active configuration version is strictly above
            // 2.1. Version 2.1 yields two DAIs and 2.2 yields three. ActiveConfiguration must be
            // set before this runs, and seqAddr and seqName are used only on this path.
            if (Parameters.ActiveConfiguration.ConfigVersion > 2.1M)
            {
                dais.Add(SCLObjectManagerBase.CreateDDAI(lnAddr, dataIndex, doAddr, seqAddr, seqName));
            }
            return SCLObjectManagerBase.CreateSDI(sdiName, null, dais, sdis);
        }
    }
}
