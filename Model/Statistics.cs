/*
 * Creates minimum, maximum and average statistics logical nodes in the trend device for
 * measurement circuits and transducers, reads them back as typed objects, and keeps the trend
 * recorder's measure list in line with them. Each create method picks a node subtype and points
 * ClcSrc at the source node in the MET device. It fills the shared calculation settings through
 * setStatisticsLNValues and serialises the node with a data index. setStatisticsLNValues and
 * UpdateMeasureReferences both work on the static RdreTrend object and reload it from the given
 * device before reading it. Transducer statistics are rebuilt together: existing TGSN nodes in the
 * trend device are replaced on every run.
 */
using DR60Configurator.Model.IEC61850;
using Components.IEC61850.Base;
using Components.IEC61850.Base.Types;
using Components.IEC61850.Util;
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Linq;
using OpenSCL;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using NLog;

namespace DR60Configurator.Model
{
    public static class Statistics
    {
        /// <summary>
        /// Aggregation functions
        /// </summary>
        public static ClcMthEnum[] FUNCTIONS = {
            ClcMthEnum.MINIMUM,
            ClcMthEnum.MAXIMUM,
            ClcMthEnum.AVERAGE
        };

        /// <summary>
        /// Calculation mode
        /// </summary>
        private static ClcModEnum CLCMOD = ClcModEnum.CURRENT_ROLLING;

        /// <summary>
        /// Calculation Interval Type
        /// </summary>
        private static ClcIntvTypEnum CLCINTVTYP = ClcIntvTypEnum.TIME;

        /// <summary>
        /// Trend recorder reference
        /// </summary>
        private static RdreTrendLN RdreTrend = new RdreTrendLN("1");

        /// <summary>
        /// Shared by every method here to log failures before they return null.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.Statistics");

        /// <summary>
        /// Statistics Logical Node dataAttributes assign
        /// </summary>
        /// <param name="statisticsLN">DR60Configurator.Model.IEC61850.StatisticsBaseLN</param>
        private static void setStatisticsLNValues(string name, ClcMthEnum func, StatisticsBaseLN statisticsLN, tLDevice trendDevice)
        {
            // Reloading on every call means the interval settings copied below come from the
            // device's current trend recorder and not from an earlier load.
            RdreTrend.Load(trendDevice);
            statisticsLN.NamPlt.d.val = name;
            // The function (minimum, maximum or average) decides what this node computes; mode and
            // interval type are the fixed class-wide values.
            statisticsLN.ClcMth.setVal.val = func;
            statisticsLN.ClcMod.setVal.val = CLCMOD;
            statisticsLN.ClcIntvTyp.setVal.val = CLCINTVTYP;
            // The period value and its min, max and step are all copied, so every statistics node
            // follows the recorder's calculation interval; TrendRecorder.Save later pushes a
            // changed setVal to all of them through changeDataAtributteValueAllCircuits.
            statisticsLN.ClcIntvPer.setVal.val = RdreTrend.ClcIntvPer.setVal.val;
            statisticsLN.ClcIntvPer.minVal.val = RdreTrend.ClcIntvPer.minVal.val;
            statisticsLN.ClcIntvPer.maxVal.val = RdreTrend.ClcIntvPer.maxVal.val;
            statisticsLN.ClcIntvPer.stepVal.val = RdreTrend.ClcIntvPer.stepVal.val;
        }

        /// <summary>
        /// Create a new MMXU statistics <see cref="tLN">logical node</see> based on Circuit (VOL or CUR)
        /// </summary>
        /// <param name="circuit"><see cref="AnalogCircuitObject">circuit</see> object</param>
        /// <param name="func"><see cref="FUNCTIONS">function</see> of calculation</param>
        /// <returns><see cref="tLN">Logical node</see> instance or null if the circuit parameter is incorrect</returns>
        public static tLN CreateMMXUStatisticsLogicalNode(AnalogCircuitObject circuit, ClcMthEnum func, int dataIndex, tLDevice trendDevice)
        {
            const string LN_CLASS = "MMXU";
            var inst = circuit.Instance.ToString();
            MMXUStatisticsBaseLN statisticsLN;
            try
            {
                // The match is exact and case-sensitive: only "current" and "voltage" pick the
                // single-quantity types; any other value, including null, falls to the complete
                // variant.
                switch (circuit.Type)
                {
                    case "current":
                        // The second argument fills the prefix slot (GetStatisticsCircuits passes
                        // LN.prefix there), so the three nodes of one circuit differ only by
                        // prefix, e.g. "MINIMUM", "MAXIMUM" and "AVERAGE".
                        statisticsLN = new MMXUCurStatisticsLN(LN_CLASS, func.ToString(), inst, "MMXU_CUR_STATISTICS_TYPE");
                        break;

                    case "voltage":
                        statisticsLN = new MMXUVolStatisticsLN(LN_CLASS, func.ToString(), inst, "MMXU_VOL_STATISTICS_TYPE");
                        break;

                    default:
                        statisticsLN = new MMXUCompleteStatisticsLN(LN_CLASS, func.ToString(), inst, "MMXU_COMPLETE_STATISTICS_TYPE");
                        break;
                }

                // Refers to the circuit node in the MET device; a circuit with prefix P, class C
                // and instance 2 gives "@MET/PC2".
                statisticsLN.ClcSrc.setSrcRef.val = string.Format("@{0}/{1}{2}{3}", "MET", circuit.Prefix, circuit.LnClass, circuit.Instance);
                setStatisticsLNValues(circuit.Name, func, statisticsLN, trendDevice);
                // dataIndex is passed on to the node's serialisation; the caller chooses it.
                return statisticsLN.CreateSCLObject(dataIndex);
            }
            catch (Exception e)
            {
                // Any failure is logged and gives null, so callers must check the result.
                logger.ErrorException(string.Format("Error creating Statistics {0} logical node [inst = {1}].", LN_CLASS, inst), e);
                return null;
            }
        }

        /// <summary>
        /// Create a new MMXN statistics <see cref="tLN">logical node</see> based on Circuit (VOL or CUR)
        /// </summary>
        /// <param name="circuit"><see cref="AnalogCircuitObject">circuit</see> object</param>
        /// <param name="func"><see cref="FUNCTIONS">function</see> of calculation</param>
        /// <returns><see cref="tLN">Logical node</see> instance or null if the circuit parameter is incorrect</returns>
        public static tLN CreateMMXNStatisticsLogicalNode(AnalogCircuitObject circuit, ClcMthEnum func, int dataIndex, tLDevice trendDevice)
        {
            const string LN_CLASS = "MMXN";
            var inst = circuit.Instance.ToString();
            MMXNStatisticsBaseLN statisticsLN;
            try
            {
                // Same subtype choice as the MMXU method; the type names must match the ones
                // GetStatisticsCircuits recognises, or the nodes will not be read back.
                switch (circuit.Type)
                {
                    case "current":
                        statisticsLN = new MMXNCurStatisticsLN(LN_CLASS, func.ToString(), inst, "MMXN_CUR_STATISTICS_TYPE");
                        break;

                    case "voltage":
                        statisticsLN = new MMXNVolStatisticsLN(LN_CLASS, func.ToString(), inst, "MMXN_VOL_STATISTICS_TYPE");
                        break;

                    default:
                        statisticsLN = new MMXNCompleteStatisticsLN(LN_CLASS, func.ToString(), inst, "MMXN_COMPLETE_STATISTICS_TYPE");
                        break;
                }

                statisticsLN.ClcSrc.setSrcRef.val = string.Format("@{0}/{1}{2}{3}", "MET", circuit.Prefix, circuit.LnClass, circuit.Instance);
                setStatisticsLNValues(circuit.Name, func, statisticsLN, trendDevice);
                return statisticsLN.CreateSCLObject(dataIndex);
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating Statistics {0} logical node [inst = {1}].", LN_CLASS, inst), e);
                return null;
            }
        }
        /// <summary>
        /// Create the TGSN statistics <see cref="tLN">logical nodes</see> based on Transducers 
        /// </summary>
        /// <param name="configuration">Configuration object</param>
        /// <param name="dataTypeTemplates">Data type templates used to update the configuration</param>
        /// <returns>True if all the statistics logical nodes were created</returns>
        public static bool CreateTGSNStatisticsLogicalNodes(OpenSCL.Object configuration, tDataTypeTemplates dataTypeTemplates)
        {
            // The sources are the TGSN nodes in the MET device; when there are none, the method
            // returns true and leaves the trend device untouched.
            List<tLN> lns = SCLObjectManagerBase.GetAllLN(SCLObjectManagerBase.GetLDevice("MET", configuration), "TGSN");
            if (lns.Count > 0)
            {
                // When there is no TRE device, a detached empty device is used; its LN0 is null,
                // so no node is created and the final count check returns false.
                var device = SCLObjectManagerBase.GetLDevice("TRE", configuration) ?? new tLDevice();
                // Every node that is not TGSN (compared case-insensitively) is kept; old TGSN
                // statistics are dropped here and rebuilt below.
                var trendLnNodes = device.LN != null ? device.LN.Where(o => o.lnClass.ToUpper() != "TGSN".ToUpper()).ToList() : new List<tLN>();
                List<tLN> newLnNodes = new List<tLN>();
                // Data indices 0 to 95, enough for 32 transducers with three functions each,
                // handed out in order: the first transducer gets 0, 1 and 2 for minimum, maximum
                // and average, the second 3, 4 and 5.
                Queue<int> queue = new Queue<int>(Enumerable.Range(0, 32 * FUNCTIONS.Count()));

                foreach (var transducer in lns)
                {
                    // Without a NamPlt DOI the statistics nodes get an empty name.
                    var tDoi = transducer.DOI.FirstOrDefault(p => p.name == "NamPlt");
                    string transducerName = string.Empty;
                    if (tDoi != null)
                    {
                        transducerName = tDoi.DAI.FirstOrDefault(p => p.name == "d").Val[0].Value;
                    }

                    // When the device has no LN0, no node is created for this transducer and no
                    // index is consumed.
                    if (device.LN0 != null)
                    {
                        foreach (var func in FUNCTIONS)
                        {
                            // A failed creation adds null here; those entries are removed before
                            // being stored.
                            newLnNodes.Add(CreateTGSNStatisticsLogicalNode(transducer, func, queue.Dequeue(), device, transducerName ?? string.Empty));
                        }
                    }
                }

                // Replaces the device's whole LN array with the kept nodes followed by the new,
                // non-null TGSN statistics.
                device.LN = trendLnNodes.Concat(newLnNodes.Where(o => o != null)).ToArray();

                // Copies the TGSN_STATISTICS_TYPE template into the configuration for the TRE
                // device so the new nodes have a type definition.
                SCLObjectManagerBase.UpdateDataTypeTemplates(configuration, dataTypeTemplates, "TRE", "TGSN_STATISTICS_TYPE");
                // The 3 matches the three FUNCTIONS entries: true only when every transducer
                // received all three nodes, e.g. 4 transducers need 12 TGSN nodes.
                return SCLObjectManagerBase.GetAllLN(device, "TGSN").Count == lns.Count * 3;
            }
            else
            {
                // Nothing needs creating, which counts as success.
                return true;
            }
        }

        /// <summary>
        /// Create a new TGSN statistics <see cref="tLN">logical nodes</see> based on Transducers 
        /// </summary>
        /// <param name="transducer"><see cref="TransducerObject">transducer</see> object</param>
        /// <param name="func"><see cref="ClcMthEnum">function</see> of calculation</param>
        /// <returns><see cref="tLN">Logical node</see> instance or null if the transducer parameter is incorrect</returns>
        private static tLN CreateTGSNStatisticsLogicalNode(tLN transducer, ClcMthEnum func, int dataIndex, tLDevice trendDevice, string transducerName)
        {
            const string LN_CLASS = "TGSN";
            var inst = transducer.inst;
            try
            {
                var statisticsLN = new TGSNStatisticsLN(LN_CLASS, func.ToString(), inst, "TGSN_STATISTICS_TYPE");
                // Refers to the transducer in the MET device with its own prefix and instance,
                // e.g. prefix P and instance 3 gives "@MET/PTGSN3".
                statisticsLN.ClcSrc.setSrcRef.val = string.Format("@{0}/{1}{2}{3}", "MET", transducer.prefix, "TGSN", inst);

                // The unit is copied from the transducer's GenSv.units.SIUnit; if any step is
                // missing, the exception is caught below and null is returned.
                string unit = transducer.DOI.FirstOrDefault(o => o.name == "GenSv").SDI.FirstOrDefault(o => o.name == "units").DAI.FirstOrDefault(o => o.name == "SIUnit").Val[0].Value;
                statisticsLN.GenMv.unit.SIUnit.val = unit;

                // The node name comes from the transducer's NamPlt.d, or is empty.
                setStatisticsLNValues(transducerName, func, statisticsLN, trendDevice);
                return statisticsLN.CreateSCLObject(dataIndex);
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating Statistics {0} logical node [inst = {1}].", LN_CLASS, inst), e);
                return null;
            }
        }

        /// <summary>
        /// Function to change the data attribute value of all Statistics circuits
        /// </summary>
        /// <param name="trendDevice"><see cref="tLDevice">device object</see> where the <see cref="tLN">LNs</see> is inserted</param>
        /// <param name="dataObject">data object name</param>
        /// <param name="dataAttribute">data attribute name</param>
        /// <param name="value">value to change</param>
        public static void changeDataAtributteValueAllCircuits(tLDevice trendDevice, string dataObject, string dataAttribute, string value)
        {
            // Covers every MMXN, MMXU and TGSN node in the device, not only circuit statistics.
            var lns = GetStatisticsSCLObjects(trendDevice);

            foreach (var ln in lns)
            {
                // Each node gets the same string value for the named attribute of the named data
                // object.
                SCLObjectManagerBase.SetDataAttributeValue(SCLObjectManagerBase.GetDataObject(ln, dataObject), dataAttribute, value);
            }
        }

        /// <summary>
        /// Retrieve all Measurement <see cref="StatisticsBaseLN">Statistics circuits</see> from the active configuration
        /// </summary>
        /// <returns>List of Statistics circuits</returns>
        public static List<StatisticsBaseLN> GetStatisticsCircuits()
        {
            var statisticsCircuits = new List<StatisticsBaseLN>();
            // Without an active configuration the result is an empty list.
            if (Parameters.ActiveConfiguration == null) return statisticsCircuits;

            // A missing TRE device gives an empty list, because GetStatisticsSCLObjects returns an
            // empty list for null.
            GetStatisticsSCLObjects(Parameters.ActiveConfiguration.GetLDevice("TRE")).ForEach(LN =>
            {
                StatisticsBaseLN newLN;
                // Only the six MMXN and MMXU statistics types are rebuilt; returning from the
                // lambda skips that node, so TGSN and any other type are left out.
                switch (LN.lnType)
                {
                    case "MMXN_CUR_STATISTICS_TYPE":
                        newLN = new MMXNCurStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                        break;

                    case "MMXN_VOL_STATISTICS_TYPE":
                        newLN = new MMXNVolStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                        break;

                    case "MMXN_COMPLETE_STATISTICS_TYPE":
                        newLN = new MMXNCompleteStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                        break;

                    case "MMXU_CUR_STATISTICS_TYPE":
                        newLN = new MMXUCurStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                        break;

                    case "MMXU_VOL_STATISTICS_TYPE":
                        newLN = new MMXUVolStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                        break;

                    case "MMXU_COMPLETE_STATISTICS_TYPE":
                        newLN = new MMXUCompleteStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                        break;
                    default:
                        return;
                }
                statisticsCircuits.Add(newLN);
            });

            return statisticsCircuits;
        }

        /// <summary>
        /// Retrieve all <see cref="StatisticsBaseLN">Statistics transducers</see> from the active configuration
        /// </summary>
        /// <returns>List of Statistics transducers</returns>
        public static List<StatisticsBaseLN> GetStatisticsTransducers()
        {
            var statisticsCircuits = new List<StatisticsBaseLN>();
            if (Parameters.ActiveConfiguration == null) return statisticsCircuits;

            GetStatisticsSCLObjects(Parameters.ActiveConfiguration.GetLDevice("TRE")).ForEach(LN =>
            {
                // Only TGSN_STATISTICS_TYPE nodes are turned into transducer statistics; all other
                // types are ignored.
                if (LN.lnType == "TGSN_STATISTICS_TYPE")
                {
                    var newLN = new TGSNStatisticsLN(LN.lnClass, LN.prefix, LN.inst, LN.lnType);
                    statisticsCircuits.Add(newLN);
                }
            });

            return statisticsCircuits;
        }

        /// <summary>
        /// Get all Statistics <see cref="tLN">SCL Objects</see> from a specific device
        /// </summary>
        /// <param name="trendDevice"><see cref="tLDevice">device object</see> where the <see cref="tLN">LNs</see> is inserted</param>
        /// <returns></returns>
        private static List<tLN> GetStatisticsSCLObjects(tLDevice trendDevice)
        {
            // A null device gives an empty list rather than null.
            List<tLN> trendLNs = new List<tLN>();

            if (trendDevice != null)
            {
                // The list is ordered MMXN, then MMXU, then TGSN.
                trendLNs = SCLObjectManagerBase.GetAllLN(trendDevice, "MMXN");
                trendLNs.AddRange(SCLObjectManagerBase.GetAllLN(trendDevice, "MMXU"));
                trendLNs.AddRange(SCLObjectManagerBase.GetAllLN(trendDevice, "TGSN"));
            }

            return trendLNs;
        }

        /// <summary>
        /// Updates TrendRecorder measure references
        /// </summary>
        public static void UpdateMeasureReferences(tLDevice trendDevice)
        {
            // The static RdreTrend is reloaded from the given device before its measure list is read.
            RdreTrend.Load(trendDevice);
            List<string> measures = RdreTrend.GetMeasuresList();
            List<string> statisticsReferences = new List<string>();
            // Both lists are read from the active configuration's TRE device, not from the device
            // passed in.
            var statisiticsBaselnList = Statistics.GetStatisticsCircuits().Concat(Statistics.GetStatisticsTransducers()).ToList();
            
            foreach (var s in statisiticsBaselnList)
            {
                // E.g. prefix "MINIMUM", class "MMXU" and instance "1" give "MINIMUMMMXU1", so its
                // references read "MINIMUMMMXU1.<data object name>".
                string lnname = s.lnPrefix + s.lnClass + s.lnInst;
                statisticsReferences.AddRange(s.GetDOMeasurementList().Select(o => string.Format("{0}.{1}", lnname, o.name)).ToList());
            }

            // Removals go to a copy so that the list being enumerated below is not modified.
            List<string> outRefValue = new List<string>(measures);

            foreach (var measure in measures)
            {
                // A measure is kept when it contains any reference as a substring; a measure
                // mentioning "MINIMUMMMXU1.<data object name>" stays only while that node still
                // has that data object.
                if (!statisticsReferences.Any(p => measure.Contains(p)))
                {
                    outRefValue.Remove(measure);
                }
            }

            // The filtered list is written back with data index 0, and the RDRE template is then
            // refreshed for the recorder instance.
            RdreTrend.UpdateInRef(trendDevice, 0, outRefValue);
            TrendRecorder.UpdateTrendDataTypeTemplate(trendDevice, RdreTrend.lnInst);
        }
    }
}
