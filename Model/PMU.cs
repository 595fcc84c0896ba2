/*
 * Builds and refreshes the PMU part of an IEC 61850 SCL configuration held in
 * Parameters.ActiveConfiguration. CreateLogicalNodes is the per-measure entry point: it takes an
 * id and a data index, then builds either one MMXN node or an MMXU/MSQI pair. MMXN and MMXU nodes
 * get fixed-address DOIs, window coefficient DOIs read from PMUWindow, and an MX dataset added to
 * the BSE logical device. A node prefix holds the measurement class in its first character and the
 * frame rate in the rest; this split drives the class method, the window lookup and the dataset
 * description. UpdatePMUWindowsData later rewrites the window DOIs of existing PMU nodes for a new
 * sample rate, relying on the layout the builders wrote. The node, window and dataset builders log
 * failures and return null, false or an empty list, while the two DOI update helpers rethrow so
 * UpdatePMUWindowsData stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Dataset.Model;
using Components.Dataset.Util;
using Components.IEC61850.Util;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;

namespace DR60Configurator.Model
{
    public class PMU
    {
        /// <summary>
        /// Maps PMUWindow.WindowType to the text stored in WinTyp; any other number throws
        /// KeyNotFoundException, which the callers' catch blocks turn into a false result or an
        /// empty window list.
        /// </summary>
        protected static readonly Dictionary<int, string> WindowType = new Dictionary<int, string>
        {
            {0, "SINUSOIDAL"},
            {1, "BARLETT"}
        };

        /// <summary>
        /// Maps the first prefix character to the ClcMth text, e.g. prefix "M25" gives "M-CLASS";
        /// any other letter throws inside the node builders, which then return null.
        /// </summary>
        protected static readonly Dictionary<string, string> ClcMth = new Dictionary<string, string>
        {
            {"P", "P-CLASS"},
            {"M", "M-CLASS"}
        };

        private static Logger logger = LogManager.GetLogger("Model.PMU");

        /// <summary>
        /// Id bounds: identifiers run from 1 to 65534, and the first one handed out is 1.
        /// </summary>
        public const int INITIAL_PMU_ID = 1;
        public const int ID_VALUE_MIN = 1;
        public const int ID_VALUE_MAX = 65534;

        /// <summary>
        /// Fixed values written into the ClcMod and ClcIntvTyp DOIs of every MMXN and MMXU node.
        /// </summary>
        protected const string CLCMOD = "SLIDING";
        protected const string CLCINTVTYP = "CYCLE";
        protected const string CLCINTVPER = "1";

        /// <summary>
        /// Reports whether the active configuration has a "PMU" logical device; a missing
        /// configuration or a lookup error gives false.
        /// </summary>
        public static bool IsEnabledByCortec()
        {
            try
            {
                if (Parameters.ActiveConfiguration != null)
                {
                    return Parameters.ActiveConfiguration.GetLDevice("PMU") != null;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error checking if PMU is enabled by Cortec.", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns false when there is no PMU device or it has no LNs. A null ActiveConfiguration
        /// also gives false, because its NullReferenceException is caught below.
        /// </summary>
        public static bool UpdatePMUWindowsData(decimal sampleRate)
        {
            try
            {
                tLDevice ldNode = Parameters.ActiveConfiguration.GetLDevice("PMU");
                if (ldNode == null || ldNode.LN == null)
                {
                    return false;
                }

                // Only MMXN and MMXU nodes carry window DOIs; MSQI nodes are left alone.
                var nodes = new List<tLN>(ldNode.LN.Where(o => o.lnClass == "MMXN" || o.lnClass == "MMXU").ToList());
                foreach (var pmuNode in nodes)
                {
                    var classType = GetClassFromPrefix(pmuNode.prefix);
                    // The prefix tail must be numeric: "P50" gives class "P" and frame rate 50. A
                    // non-numeric tail throws and ends the whole update with false, leaving
                    // earlier nodes already rewritten.
                    var frameRate = int.Parse(GetFrameRateFromPrefix(pmuNode.prefix));

                    // ReadData fills the PMUWindow members read below, so it must run first. When
                    // it does not return OK, this node is skipped silently and the method can
                    // still return true.
                    if (PMUWindow.ReadData(classType, frameRate, frameRate, sampleRate) == DR60Result.OK)
                    {
                        // Both helpers throw if the DOI or its setVal DAI is missing, for example
                        // on a node built while CreateWindowData failed; the catch below then
                        // returns false.
                        UpdateDOIWithOneDAI(pmuNode, "WinWid", PMUWindow.NumberOfSamples.ToString());
                        UpdateDOIWithOneDAI(pmuNode, "WinTyp", WindowType[PMUWindow.WindowType]);

                        UpdateDOIWithCoefficients(pmuNode, "WinCff", PMUWindow.WindowCoefficients);
                        UpdateDOIWithCoefficients(pmuNode, "AngCorHzRte", PMUWindow.AngleCoefficients);
                        UpdateDOIWithCoefficients(pmuNode, "MagCorHz", PMUWindow.ModuleCoefficients);
                        UpdateDOIWithCoefficients(pmuNode, "MagCor", PMUWindow.LinearModuleCorrection);
                        UpdateDOIWithCoefficients(pmuNode, "HzCor", PMUWindow.LinearFrequencyCorrection);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error updating PMU Windows data [{0}].", ex.Message), ex);
                return false;
            }
        }



        /// <summary>
        /// Both branches take the next queued index and the current pmuId, then advance pmuId. For
        /// example, pmuId 1 gives IntId and BaseId "1" and leaves pmuId at 2. An MSQI measure on
        /// non-"S" wiring returns an empty list and consumes neither. An empty queue throws on
        /// Dequeue before pmuId changes, and the method returns an empty list.
        /// </summary>
        public static List<tLN> CreateLogicalNodes(AnalogCircuitObject circuit, MeasureObject measure, string wiringType,
            ref int pmuId, ref Queue<int> indexes)
        {
            try
            {
                int indexNode = 0;
                var lns = new List<tLN>();

                if (measure.Data == null)
                {
                    // Fills in PMU settings for a measure that has none, so the cast below and the
                    // builders can read IntId, BaseId and FrequenceReference; Data of another type
                    // makes the cast throw.
                    measure.Data = new PMUObject();
                }
                var pmu = (PMUObject)measure.Data;

                if (wiringType == "S")
                {
                    // Wiring "S" yields a single MMXN node.
                    indexNode = indexes.Dequeue();
                    pmu.IntId = pmu.BaseId = (pmuId++).ToString();
                    lns.Add(CreateMMXNLogicalNode(circuit, measure, indexNode));
                }
                else if (measure.LnClass != "MSQI")
                {
                    // The MMXU node and its MSQI companion share one data index and one id. The
                    // builders return null on failure, so the list may hold null entries.
                    indexNode = indexes.Dequeue();
                    pmu.IntId = pmu.BaseId = (pmuId++).ToString();
                    var mmxuNode = CreateMMXULogicalNode(circuit, measure, indexNode);
                    lns.Add(mmxuNode);
                    lns.Add(CreateMSQILogicalNode(circuit, measure, indexNode));
                }
                return lns;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Error creating {0}{1}{2} logical node. Reason: {3}.",
                    circuit.Prefix, circuit.LnClass, circuit.Instance, ex.Message), ex);
                return new List<tLN>();
            }
        }



        /// <summary>
        /// Builds an MMXN node at LN address 28 whose DOIs are addressed
        /// lnAddress|dataIndex|doAddress. The prefix split and the settings cast run before the
        /// try, so an empty prefix or wrong Data type throws to the caller rather than returning
        /// null.
        /// </summary>
        public static tLN CreateMMXNLogicalNode(AnalogCircuitObject circuit, MeasureObject measure, int dataIndex)
        {
            var dois = new List<tDOI>();
            int lnAddress = 28;
            int instance = circuit.Instance;
            string lnType = string.Empty;
            var pmuSettings = (PMUObject)measure.Data;
            var classType = GetClassFromPrefix(measure.Prefix);

            try
            {
                // Any type other than "current" or "voltage" gets the complete type, which carries
                // both Amp and Vol.
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MMXN_PMU_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MMXN_PMU_VOL_TYPE";
                        break;
                    default:
                        lnType = "MMXN_PMU_COMPLETE_TYPE";
                        break;
                }

                // Points ClcSrc at the source LN in the MET device, e.g. Prefix "A", LnClass
                // "MMXN", Instance 1 gives "@MET/AMMXN1".
                string sourceRef = string.Format("@{0}/{1}{2}{3}", "MET", circuit.Prefix, circuit.LnClass, circuit.Instance);
                dois.Add(SCLObjectManagerBase.CreateDOINamPlt(lnAddress, dataIndex, 0, 0, circuit.Name));
                dois.Add(MMXXBase.CreateIntIdDOI(lnAddress, dataIndex, pmuSettings.IntId));
                dois.Add(MMXXBase.CreateBaseIdDOI(lnAddress, dataIndex, pmuSettings.BaseId));
                dois.Add(MMXXBase.CreateHzDOI(lnAddress, dataIndex, 3, 0, 1, 2));
                dois.Add(MMXXBase.CreateHzRteDOI(lnAddress, dataIndex, 4, 0, 1, 2));
                // DO addresses stay fixed whether or not a DO is included: Amp is always 5 and Vol
                // always 6, so addresses 7 to 12 do not shift by type.
                if (circuit.Type != "voltage")
                    dois.Add(MMXXBase.CreateAmpDOI(lnAddress, dataIndex, 5, 0, 1, 2, 3));

                if (circuit.Type != "current")
                    dois.Add(MMXXBase.CreateVolDOI(lnAddress, dataIndex, 6, 0, 1, 2, 3));

                dois.Add(SCLObjectManagerBase.CreateInRefDOI(lnAddress, dataIndex, 7, 0, pmuSettings.FrequenceReference));
                dois.Add(SCLObjectManagerBase.CreateClcSrcDOI(lnAddress, dataIndex, 8, 0, sourceRef));
                dois.Add(MMXXBase.CreateClcMthDOI(lnAddress, dataIndex, 9, ClcMth[classType]));
                dois.Add(MMXXBase.CreateClcModDOI(lnAddress, dataIndex, 10, CLCMOD));
                dois.Add(MMXXBase.CreateClcIntvTypDOI(lnAddress, dataIndex, 11, CLCINTVTYP));
                dois.Add(MMXXBase.CreateClcIntvPerDOI(lnAddress, dataIndex, 12, "1"));

                // Window DOIs take addresses 13 to 19; if they cannot be built, the node is still
                // created without them.
                dois = dois.Concat(CreateWindowData("MMXN", measure.Prefix, lnAddress, dataIndex)).ToList();

                var mmxn = SCLObjectManagerBase.CreateLogicalNode(lnType, "MMXN", measure.Prefix, instance, dois);
                // Adds a dataset to the BSE device as a side effect; its false result is ignored,
                // so the node is returned even without a dataset.
                CreateDataset(mmxn);

                return mmxn;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error creating {0} logical node [inst = {1}].", lnType, instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Same layout as the MMXN builder at LN address 29, except that A and PhV are per-phase
        /// DOIs with phsA, phsB, phsC and neut instead of the single Amp and Vol values.
        /// </summary>
        public static tLN CreateMMXULogicalNode(AnalogCircuitObject circuit, MeasureObject measure, int dataIndex)
        {
            var dois = new List<tDOI>();
            int lnAddress = 29;
            int instance = circuit.Instance;
            string lnType = string.Empty;
            var pmuSettings = (PMUObject)measure.Data;
            var classType = GetClassFromPrefix(measure.Prefix);

            try
            {
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MMXU_PMU_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MMXU_PMU_VOL_TYPE";
                        break;
                    default:
                        lnType = "MMXU_PMU_COMPLETE_TYPE";
                        break;
                }

                string sourceRef = string.Format("@{0}/{1}{2}{3}", "MET", circuit.Prefix, circuit.LnClass, circuit.Instance);
                dois.Add(SCLObjectManagerBase.CreateDOINamPlt(lnAddress, dataIndex, 0, 0, circuit.Name));
                dois.Add(MMXXBase.CreateIntIdDOI(lnAddress, dataIndex, pmuSettings.IntId));
                dois.Add(MMXXBase.CreateBaseIdDOI(lnAddress, dataIndex, pmuSettings.BaseId));
                dois.Add(MMXXBase.CreateHzDOI(lnAddress, dataIndex, 3, 0, 1, 2));
                dois.Add(MMXXBase.CreateHzRteDOI(lnAddress, dataIndex, 4, 0, 1, 2));
                if (circuit.Type != "voltage")
                    dois.Add(CreateDOIWithPhase("A", 5, lnAddress, dataIndex));
                if (circuit.Type != "current")
                    dois.Add(CreateDOIWithPhase("PhV", 6, lnAddress, dataIndex));
                dois.Add(SCLObjectManagerBase.CreateInRefDOI(lnAddress, dataIndex, 7, 0, pmuSettings.FrequenceReference));
                dois.Add(SCLObjectManagerBase.CreateClcSrcDOI(lnAddress, dataIndex, 8, 0, sourceRef));
                dois.Add(MMXXBase.CreateClcMthDOI(lnAddress, dataIndex, 9, ClcMth[classType]));
                dois.Add(MMXXBase.CreateClcModDOI(lnAddress, dataIndex, 10, CLCMOD));
                dois.Add(MMXXBase.CreateClcIntvTypDOI(lnAddress, dataIndex, 11, CLCINTVTYP));
                dois.Add(MMXXBase.CreateClcIntvPerDOI(lnAddress, dataIndex, 12, "1"));

                dois = dois.Concat(CreateWindowData("MMXU", measure.Prefix, lnAddress, dataIndex)).ToList();

                var mmxu = SCLObjectManagerBase.CreateLogicalNode(lnType, "MMXU", measure.Prefix, instance, dois);
                CreateDataset(mmxu);

                return mmxu;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error creating {0} logical node [inst = {1}].", lnType, instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the MSQI node at LN address 30 with SeqA at DO address 0, SeqV at 1 and InRef at
        /// 2. No window data and no dataset are added.
        /// </summary>
        public static tLN CreateMSQILogicalNode(AnalogCircuitObject circuit, MeasureObject measure, int dataIndex)
        {
            int instance = circuit.Instance;
            string lnType = string.Empty;
            
            const int lnAddress = 30;

            try
            {
                var dois = new List<tDOI>();
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MSQI_PMU_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MSQI_PMU_VOL_TYPE";
                        break;
                    default:
                        lnType = "MSQI_PMU_COMPLETE_TYPE";
                        break;
                }

                // Sequence names come from the circuit's first MSQI measure. If there is none,
                // reading Data throws and the method returns null; if its Data is null, the
                // defaults below are used.
                var sequences = (SequenceNamesObject)circuit.Measures
                    .FirstOrDefault(o => o.LnClass == "MSQI").Data;
                if (sequences == null)
                {
                    sequences = new SequenceNamesObject();
                }

                if (circuit.Type != "voltage")
                {
                    // Each of c1, c2 and c3 falls back to its default label when its configured
                    // name is null.
                    var sDaisA = new List<tSDI>
                    {
                        CreateSequence("c1", lnAddress, 0, dataIndex, sequences.PositiveSequenceCurrentName ?? "IS+"),
                        CreateSequence("c2", lnAddress, 0, dataIndex, sequences.NegativeSequenceCurrentName ?? "IS-"),
                        CreateSequence("c3", lnAddress, 0, dataIndex, sequences.ZeroSequenceCurrentName ?? "IS0"),
                    };
                    dois.Add(SCLObjectManagerBase.CreateDOI("SeqA", null, sDaisA, null));
                }
                if (circuit.Type != "current")
                {
                    var sDaisV = new List<tSDI>()
                    {
                        CreateSequence("c1", lnAddress, 1, dataIndex, sequences.PositiveSequenceVoltageName ?? "VS+"),
                        CreateSequence("c2", lnAddress, 1, dataIndex, sequences.NegativeSequenceVoltageName ?? "VS-"),
                        CreateSequence("c3", lnAddress, 1, dataIndex, sequences.ZeroSequenceVoltageName ?? "VS0"),
                    };
                    dois.Add(SCLObjectManagerBase.CreateDOI("SeqV", null, sDaisV, null));
                }

                var sourceRef = string.Format("@{0}/{1}{2}{3}", "MET", circuit.Prefix, circuit.LnClass, circuit.Instance);
                // InRef here holds the MET source reference built the same way as ClcSrc in the
                // other builders.
                dois.Add(SCLObjectManagerBase.CreateInRefDOI(lnAddress, dataIndex, 2, 0, sourceRef));

                var mmqi = SCLObjectManagerBase.CreateLogicalNode(lnType, "MSQI", measure.Prefix, instance, dois);
                return mmqi;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error creating {0} logical node [inst = {1}].", lnType, instance), ex);
                return null;
            }
        }



        /// <summary>
        /// values[0] holds the count n and values[1..n] the coefficients. numCff goes at index 0
        /// and setMag k at index k with ix k-1. For example, lnAddr 28, dataIndex 3, doAddr 15 and
        /// values {2, 0.5, 0.25} give numCff "28|3|15|0" = "2", then setMag "28|3|15|1" = 0.5 (ix
        /// 0) and "28|3|15|2" = 0.25 (ix 1).
        /// </summary>
        public static tDOI CreateDOIWithCoefficients(string doName, int lnAddr, int dataIndex, int doAddr, List<double> values)
        {
            var ixString = string.Format("{0}|{1}|{2}|", lnAddr, dataIndex, doAddr); // IX = lnAddress|dataIndex|doAddress|
            var daisCoefs = new List<tDAI>();
            // The count is truncated to int; a count larger than the entries that follow makes
            // values[value] throw, and a count of 0 yields only numCff.
            var numCoefs = (int)values[0];
            daisCoefs.Add(SCLObjectManagerBase.CreateDAI("numCff", ixString + 0.ToString(), null, numCoefs.ToString(), null));
            foreach (int value in Enumerable.Range(1, numCoefs))
            {
                var ix = string.Format("{0}{1}", ixString, value);
                daisCoefs.Add(SCLObjectManagerBase.CreateDAI("setMag", ix, null, values[value].ToString(), (value - 1).ToString()));
            }
            return SCLObjectManagerBase.CreateDOI(doName, null, null, daisCoefs);
        }

        /// <summary>
        /// Reads back the three PMU settings from an existing LN; a null node or one without DOIs
        /// yields a PMUObject with its default field values.
        /// </summary>
        public static PMUObject GetPmuData(tLN node)
        {
            var data = new PMUObject();

            if (node != null && node.DOI != null)
            {
                data.FrequenceReference = SCLObjectManagerBase.GetDOIValue(node, "InRef");
                data.IntId = SCLObjectManagerBase.GetDOIValue(node, "IntId");
                data.BaseId = SCLObjectManagerBase.GetDOIValue(node, "BaseId");
            }
            return data;
        }

        public static string GetDefaultReferenceFrequency(AnalogCircuitObject circuit, string prefix)
        {
            var referenceFrequences = string.Empty;

            if (circuit.LnClass == "MMXN")
            {
                referenceFrequences = string.Format("@{0}/{1}{2}{3}.{4}", "PMU", prefix, circuit.LnClass,
                    circuit.Instance, circuit.Type == "current" ? "Amp" : "Vol");
            }
            else
            {
                referenceFrequences = string.Format("@{0}/{1}{2}{3}.{4}.{5}", "PMU", prefix, "MSQI", circuit.Instance,
                    circuit.Type == "current" ? "SeqA" : "SeqV", "c1");
            }

            return referenceFrequences;
        }



        /// <summary>
        /// Produces the seven window DOIs at DO addresses 13 to 19. Any failure, including a bad
        /// prefix or an unknown window type, is logged and yields an empty list instead of a
        /// partial one.
        /// </summary>
        private static List<tDOI> CreateWindowData(string lnClass, string prefix, int lnAddr, int dataIndex)
        {
            var windowData = new List<tDOI>();

            try
            {
                var pmuClass = GetClassFromPrefix(prefix);
                var frameRate = int.Parse(GetFrameRateFromPrefix(prefix));

                int winWidAddress = 13;
                int winTypAddress = 14;
                int winCffAddress = 15;
                int angCorHzRteAddress = 16;
                int magCorHzRteAddress = 17;
                int magCorAddress = 18;
                int hzCorAddress = 19;

                if (lnClass == "MMXN")
                {
                    winWidAddress = 13;
                    winTypAddress = 14;
                    winCffAddress = 15;
                    angCorHzRteAddress = 16;
                    magCorHzRteAddress = 17;
                    magCorAddress = 18;
                    hzCorAddress = 19;
                }

                // The sample rate comes from the generic fault recorder settings and falls back to
                // 512 when that recorder has no value.
                Recorder recorder = new Recorder(RecorderType.FAULT_REC);
                recorder.LoadGeneric();
                decimal sampleRate = recorder.SampleRate?.ParameterValue != null && recorder.SampleRate.ParameterValue.HasValue ? recorder.SampleRate.ParameterValue.Value : 512;

                if (PMUWindow.ReadData(pmuClass, frameRate, frameRate, sampleRate) == DR60Result.OK)
                {

                    windowData.Add(MMXXBase.CreateWinWidDOI(lnAddr, dataIndex, winWidAddress, PMUWindow.NumberOfSamples.ToString()));
                    windowData.Add(MMXXBase.CreateWinTypDOI(lnAddr, dataIndex, winTypAddress, WindowType[PMUWindow.WindowType]));

                    windowData.Add(CreateDOIWithCoefficients("WinCff", lnAddr, dataIndex, winCffAddress, PMUWindow.WindowCoefficients));
                    windowData.Add(CreateDOIWithCoefficients("AngCorHzRte", lnAddr, dataIndex, angCorHzRteAddress, PMUWindow.AngleCoefficients));
                    windowData.Add(CreateDOIWithCoefficients("MagCorHz", lnAddr, dataIndex, magCorHzRteAddress, PMUWindow.ModuleCoefficients));
                    windowData.Add(CreateDOIWithCoefficients("MagCor", lnAddr, dataIndex, magCorAddress, PMUWindow.LinearModuleCorrection));
                    windowData.Add(CreateDOIWithCoefficients("HzCor", lnAddr, dataIndex, hzCorAddress, PMUWindow.LinearFrequencyCorrection));
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error creating Window Data for {0}{1} logical node: [{2}]", prefix, lnClass, ex.Message), ex);
                windowData = new List<tDOI>();
            }
            return windowData;
        }

        /// <summary>
        /// Each phase entry takes four consecutive indexes from the same DO address: phsA 0-3, phsB
        /// 4-7, phsC 8-11 and neut 12-15.
        /// </summary>
        private static tDOI CreateDOIWithPhase(string name, int doAddr, int lnAddr, int dataIndex)
        {
            var phases = new List<tSDI>
            {
                CreatePhase(name, "phsA", lnAddr, doAddr, dataIndex),
                CreatePhase(name, "phsB", lnAddr, doAddr, dataIndex),
                CreatePhase(name, "phsC", lnAddr, doAddr, dataIndex),
                CreatePhase(name, "neut", lnAddr, doAddr, dataIndex)
            };

            return SCLObjectManagerBase.CreateDOI(name, null, phases, null);
        }

        private static tSDI CreatePhase(string doName, string sdiName, int lnAddr, int doAddr, int dataIndex)
        {
            // Within a phase, the first two indexes go to the cVal magnitude/angle SDI, the third
            // to q and the fourth to t. An unrecognised phase name keeps the phsA offsets.
            int mhsa = 0;
            int m = 1;
            int q = 2;
            int t = 3;

            switch (sdiName)
            {
                case "phsB":
                    {
                        mhsa += 4;
                        m += 4;
                        t += 4;
                        q += 4;
                        break;
                    }
                case "phsC":
                    {
                        mhsa += 8;
                        m += 8;
                        t += 8;
                        q += 8;
                        break;
                    }
                case "neut":
                    {
                        mhsa += 12;
                        m += 12;
                        t += 12;
                        q += 12;
                        break;
                    }
            }

            var daisCVal = new List<tSDI> { SCLObjectManagerBase.CreateMagAngSDI("cVal", lnAddr, dataIndex, doAddr, mhsa, m, true, "") };
            var daisQ = new List<tDAI> { SCLObjectManagerBase.CreateQDAI(lnAddr, dataIndex, doAddr, q) };
            var daisT = new List<tDAI> { SCLObjectManagerBase.CreateTDAI(lnAddr, dataIndex, doAddr, t) };

            var daisSDI = new List<tDAI>();
            daisSDI.AddRange(daisQ);
            daisSDI.AddRange(daisT);

            return SCLObjectManagerBase.CreateSDI(sdiName, null, daisSDI, daisCVal);
        }

        /// <summary>
        /// c1 uses indexes 0-3 and description address 12, c2 4-7 and 13, c3 8-11 and 14; any other
        /// name keeps the c1 values.
        /// </summary>
        private static tSDI CreateSequence(string sdiName, int lnAddr, int doAddr, int dataIndex, string seqName = "")
        {
            int mhsa = 0;
            int m = 1;
            int q = 2;
            int t = 3;
            int descAddr = 12;

            switch (sdiName)
            {
                case "c2":
                    {
                        mhsa += 4;
                        m += 4;
                        t += 4;
                        q += 4;
                        descAddr = 13;
                        break;
                    }
                case "c3":
                    {
                        mhsa += 8;
                        m += 8;
                        t += 8;
                        q += 8;
                        descAddr = 14;
                        break;
                    }
            }

            return MMXXBase.CreateSequence(sdiName, "cVal", lnAddr, dataIndex, doAddr, mhsa, m, q, t, "w6", descAddr.ToString(), seqName);
        }

        /// <summary>
        /// Adds an MX dataset named prefix+lnClass+inst, e.g. "P50MMXN1", to LN0 of the BSE device.
        /// It returns false without changes when the name is rejected, and also when the
        /// configuration or device is missing, because that error is caught below.
        /// </summary>
        private static bool CreateDataset(tLN node)
        {
            try
            {
                var ldPMUBasic = Parameters.ActiveConfiguration.GetLDevice("BSE");
                var datasetName = string.Format("{0}{1}{2}", node.prefix, node.lnClass, node.inst);
                if (!DatasetModel.ValidateNewDatasetName(ldPMUBasic, datasetName, ""))
                {
                    return false;
                }

                var fcdaObjectLst = new List<FCDAObject>();

                var baseLdName = "PMU";
                var fc = tFCEnum.MX;
                // Gives e.g. "PMU P class 50 fps" for prefix "P50".
                var datasetDesc = string.Format("{0} {1} class {2} fps", baseLdName, GetClassFromPrefix(node.prefix), GetFrameRateFromPrefix(node.prefix));

                var datasetObject = new DatasetObject
                {
                    DatasetName = datasetName,
                    DatasetDesc = datasetDesc,
                    ListFCDA = fcdaObjectLst
                };

                // FCDAs follow the node's DOI order, and DOIs not listed here are ignored. A
                // complete MMXU node gives 14 entries (Hz, HzRte, then magnitude and angle for
                // phsA to phsC of A and PhV), while a complete MMXN node gives 6. Neutral phases
                // are not included.
                foreach (var doi in node.DOI)
                {
                    switch (doi.name)
                    {
                        case "Hz":
                        case "HzRte":
                            fcdaObjectLst.Add(FCDAModel.CreateFCDA(node, baseLdName, doi.name, "instMag.f", fc));
                            break;

                        case "PhV":
                        case "A":
                            fcdaObjectLst.AddRange(CreateFCDAsPhase(node, "phsA", baseLdName, doi.name));
                            fcdaObjectLst.AddRange(CreateFCDAsPhase(node, "phsB", baseLdName, doi.name));
                            fcdaObjectLst.AddRange(CreateFCDAsPhase(node, "phsC", baseLdName, doi.name));
                            break;

                        case "Vol":
                        case "Amp":
                            fcdaObjectLst.Add(FCDAModel.CreateFCDA(node, baseLdName, doi.name, "cVal.mag.f", fc));
                            fcdaObjectLst.Add(FCDAModel.CreateFCDA(node, baseLdName, doi.name, "cVal.ang.f", fc));
                            break;
                    }
                }

                // LN0.DataSet is an array, so it is copied to a list, extended and written back as
                // a new array.
                if (ldPMUBasic.LN0.DataSet == null)
                {
                    ldPMUBasic.LN0.DataSet = new List<tDataSet>().ToArray();
                }

                var datasets = ldPMUBasic.LN0.DataSet.ToList();
                datasets.Add(DatasetModel.CreateDataset(datasetObject));
                ldPMUBasic.LN0.DataSet = datasets.ToArray();

                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error creating Dataset for {0}{1}{2}.", node.prefix, node.lnClass, node.inst), ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the magnitude and angle FCDAs for one phase path, e.g. doName "A" and phase
        /// "phsB" give "A.phsB" with cVal.mag.f and cVal.ang.f.
        /// </summary>
        private static List<FCDAObject> CreateFCDAsPhase(tLN node, string phase, string ldInst, string doName)
        {
            const tFCEnum fc = tFCEnum.MX;

            var fcdaList = new List<FCDAObject>
            {
                FCDAModel.CreateFCDA(node, ldInst, string.Format("{0}.{1}", doName, phase), "cVal.mag.f", fc),
                FCDAModel.CreateFCDA(node, ldInst, string.Format("{0}.{1}", doName, phase), "cVal.ang.f", fc)
            };
            return fcdaList;
        }



        /// <summary>
        /// An empty or null prefix throws here.
        /// </summary>
        private static string GetClassFromPrefix(string prefix)
        {
            return prefix.Substring(0, 1);
        }

        /// <summary>
        /// A one-character prefix yields an empty string, which makes the callers' int.Parse throw.
        /// </summary>
        private static string GetFrameRateFromPrefix(string prefix)
        {
            return prefix.Substring(1);
        }



        /// <summary>
        /// Sets the first value of the setVal DAI in the first DOI with this name. A missing DOI,
        /// DAI or value is rethrown as a new exception that carries only the original message.
        /// </summary>
        private static void UpdateDOIWithOneDAI(tLN pmuNode, string doName, string value)
        {
            try
            {
                var doi = pmuNode.DOI.FirstOrDefault(o => o.name == doName);
                doi.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = value;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error updating DOI '{0}' of the LN '{1}{2}{3}': {4}",
                    doName, pmuNode.prefix, pmuNode.lnClass, pmuNode.inst, ex.Message));
            }
        }

        /// <summary>
        /// Rewrites an existing coefficient DOI in place and expects the same layout
        /// CreateDOIWithCoefficients wrote. If the new count is larger than the stored one, the
        /// missing setMag entries are added with the same IX layout.
        /// </summary>
        private static void UpdateDOIWithCoefficients(tLN pmuNode, string doName, List<double> values)
        {
            try
            {
                // As in CreateDOIWithCoefficients, values[0] is the count and values[1..n] are the
                // coefficients.
                var numCoefs = (int)values[0];
                var doi = pmuNode.DOI.FirstOrDefault(o => o.name == doName);
                var dai = doi.DAI.FirstOrDefault(o => o.name == "numCff");
                // Keeps the address up to and including the last '|', e.g. "28|3|15|0" gives
                // "28|3|15|", so that added setMag entries follow the same numbering.
                var ixString = dai.sAddr.Substring(0, dai.sAddr.LastIndexOf('|') + 1);
                // Additions are collected in this copy and written back after the loop. Lookups
                // still search doi.DAI, which is only reached once per ix.
                var newDais = doi.DAI.ToList();
                dai.Val[0].Value = numCoefs.ToString();

                // When the new count is smaller, setMag entries beyond it stay in the DOI with
                // their old values, and numCff marks how many apply.
                foreach (int num in Enumerable.Range(1, numCoefs))
                {
                    dai = doi.DAI.FirstOrDefault(o => o.name == "setMag" && o.ix == num - 1);
                    if (dai == null)
                    {
                        newDais.Add(SCLObjectManagerBase.CreateDAI("setMag", ixString + num, null, values[num].ToString(), (num - 1).ToString()));
                        continue;
                    }
                    dai.Val[0].Value = values[num].ToString();
                }
                doi.DAI = newDais.ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error updating DOI '{0}' of the LN '{1}{2}{3}': {4}",
                    doName, pmuNode.prefix, pmuNode.lnClass, pmuNode.inst, ex.Message));
            }
        }
    }
}
