/*
 * Reads and rewrites the analog measurement circuits of an IEC 61850 SCL configuration. The
 * constructor caches the BSE, FLO, MET, PMU, REC and TRE logical devices of the active
 * configuration. LoadCircuits scans MET for MMXN/MMXU nodes, decodes their InRef source references
 * into phase slots of a current and a voltage InputsObject, and gathers the measures attached in
 * MET, TRE, PMU and FLO. SaveCircuits deletes the measurement nodes, rebuilds them from the edited
 * circuits, refreshes thresholds, recorders and statistics, drops TCTR/TVTR inputs no circuit
 * references, and updates the data type templates. LinkedInputs, the static EnabledPMUs and the
 * Circuits collection carry state between these calls, so LoadCircuits must run before
 * SaveCircuits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Components.IEC61850.Base.Types;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using LanguageProperties = Components.LanguageResources.Properties.Resources;
using ObjectResources = DR60Configurator.Util.Properties.Resources;

namespace DR60Configurator.Model
{
    public class AnalogCircuits
    {
        #region Private Fields

        /// <summary>
        /// Logger shared by every instance; each method catches its own exceptions and reports them
        /// here instead of rethrowing.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Model.AnalogCircuits");

        // Data Objects Reference Addresses in the MET Logical Device.
        private const int currentPhAInRefAddr = 10;
        /// <summary>
        /// Values 10 to 13 stand for current phases A, B, C and neutral, and 14 to 17 for voltage
        /// phases. LoadCircuits reads them back from the third field of a setSrcRef sAddr. Several
        /// builder methods below also reuse these constants only for their numeric value, as a
        /// logical-node address or an offset.
        /// </summary>
        private const int currentPhBInRefAddr = 11;
        private const int currentPhCInRefAddr = 12;
        private const int currentNeutralInRefAddr = 13;
        private const int voltagePhAInRefAddr = 14;
        private const int voltagePhBInRefAddr = 15;
        private const int voltagePhCInRefAddr = 16;
        private const int voltageNeutralInRefAddr = 17;

        // Reference Phases Name and its Data Objects Reference Addresses.
        private Dictionary<string, int> currentInRefPhases;
        /// <summary>
        /// Both tables map a phase letter to its InRef address. CreateReferences picks one by input
        /// type and looks up the keys "A", "B", "C" and "N".
        /// </summary>
        private Dictionary<string, int> voltageInRefPhases;

        // Data Type Templates of generic protocol.
        private tDataTypeTemplates generalDataTypeTemplates;
        // Data Type Templates of measurement protocol.
        private tDataTypeTemplates measurementcDataTypeTemplates;

        // BSE Logical Device.
        private tLDevice bseDevice;
        // FLO Logical Device.
        private tLDevice floDevice;
        // MET Logical Device.
        private tLDevice metDevice;
        // PMU Logical Device.
        private tLDevice pmuDevice;
        // REC Logical Device.
        private tLDevice recDevice;
        // TRE Logical Device.
        private tLDevice trendDevice;

        #endregion Private Fields

        #region Public Fields

        // Enabled PMU List that contains its names.
        public static List<string> EnabledPMUs;

        // "SrcRef" referenced logical nodes.
        public List<tLN> LinkedInputs;

        #endregion Public Fields

        #region Private Properties

        /// <summary>
        /// Holds the collection built by the last LoadCircuits call. SaveCircuits hands it to
        /// Thresholds.UpdateThresholds as the previous state, next to the edited circuits.
        /// </summary>
        private ObservableCollection<AnalogCircuitObject> Circuits { get; set; }

        #endregion Private Properties

        #region Constructors

        /// <summary>
        /// The phase tables are filled before the early return, so they exist even when no
        /// configuration is active.
        /// </summary>
        public AnalogCircuits()
        {
            currentInRefPhases = new Dictionary<string, int>
            {
                { "A", currentPhAInRefAddr },
                { "B", currentPhBInRefAddr },
                { "C", currentPhCInRefAddr },
                { "N", currentNeutralInRefAddr }
            };

            voltageInRefPhases = new Dictionary<string, int>
            {
                { "A", voltagePhAInRefAddr },
                { "B", voltagePhBInRefAddr },
                { "C", voltagePhCInRefAddr },
                { "N", voltageNeutralInRefAddr }
            };

            // With no active configuration or driver, every template and device field stays null.
            // Methods that read metDevice will then throw or, inside their try blocks, log and
            // return a default.
            if (Parameters.ActiveConfiguration == null ||
                Parameters.ActiveDriver == null)
                return;

            generalDataTypeTemplates = Parameters.ActiveConfiguration.SCLObject.Configuration.DataTypeTemplates;

            measurementcDataTypeTemplates = Parameters.ActiveDriver.MeasurementDataTypeTemplates;

            // GetLDevice may return null for BSE, FLO, MET and REC. TRE and PMU fall back to an
            // empty tLDevice, so later code sees a null LN array for them rather than a null
            // device.
            bseDevice = Parameters.ActiveConfiguration.GetLDevice("BSE");
            floDevice = Parameters.ActiveConfiguration.GetLDevice("FLO");
            metDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
            recDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
            trendDevice = Parameters.ActiveConfiguration.GetLDevice("TRE") ?? new tLDevice();
            pmuDevice = Parameters.ActiveConfiguration.GetLDevice("PMU") ?? new tLDevice();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        ///     Get all inputs of the DisCoS Configurator.
        /// </summary>
        /// <param name="type">TCTR or TVTR.</param>
        public List<tLN> GetInputs(string type)
        {
            // The logical-node class is upper-cased but type is compared as passed, so callers
            // must pass "TCTR" or "TVTR" in capitals; any other casing yields an empty list.
            return metDevice.LN.Where(o => o.lnClass.ToUpper() == type).ToList();
        }

        /// <summary>
        ///     Get all inputs of the DR60 adn DR80 DisCoS Configurator.
        /// </summary>
        /// <returns>
        ///     All inputs of the configuration.
        /// </returns>
        public static List<tLN> GetAllInputs()
        {
            // Reads MET through the active configuration each time instead of the cached
            // metDevice, so it can be called statically. SaveCircuits uses it to find inputs that
            // no circuit links any more.
            return Parameters.ActiveConfiguration.GetLDevice("MET").LN.Where(o => o.lnClass.ToUpper() == "TCTR" || o.lnClass.ToUpper() == "TVTR")
                .ToList();
        }

        /// <summary>
        /// Ratio is primary nominal value divided by secondary rating. For example, a TCTR whose
        /// ASecRTG setMag holds "5" with nominal 1000 gives 1000 / 5 = 200. A TVTR with no VSecRTG
        /// and nominal 230000 gives 230000 / 115 = 2000.
        /// </summary>
        public static decimal GetRatioValue(string inputType, tLN input, decimal nominalValue)
        {
            // Any inputType other than "TCTR" is handled as a voltage input and reads VSecRTG.
            string doName = inputType == "TCTR" ? "ASecRTG" : "VSecRTG";
            tDOI configParameter = input.DOI.FirstOrDefault(o => o.name == doName);
            decimal configValue = decimal.One;

            if (configParameter != null)
            {
                // Parses the first value of the first DAI under the setMag SDI with the current
                // culture. A missing setMag SDI throws NullReferenceException, and a stored zero
                // makes the division below throw DivideByZeroException.
                configValue = decimal.Parse(configParameter.SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value);
            }
            else if (inputType == "TVTR")
            {
                // A voltage input without a secondary rating uses 115. A current input without one
                // keeps 1, so its ratio equals its nominal value.
                configValue = 115;
            }

            // decimal division; a result that does not fit throws OverflowException rather than
            // wrapping.
            return nominalValue / configValue;
        }

        /// <summary>
        ///     Creates a list of all circuits in the configuration.
        /// </summary>
        /// <returns>
        ///     A list of circuits in the configuration.
        /// </returns>
        public ObservableCollection<AnalogCircuitObject> LoadCircuits()
        {
            // EnabledPMUs is static and is appended to by GetAttachedMeasuresOnCircuit. Resetting
            // it here makes it list only the PMUs found by this load.
            EnabledPMUs = new List<string>();
            Circuits = new ObservableCollection<AnalogCircuitObject>();

            // Any exception stops the scan, is logged, and the method returns the circuits built
            // so far, so a bad node truncates the list instead of failing the call.
            try
            {
                LinkedInputs = new List<tLN>();

                // Only the six main measurement types start a circuit; MHAN, MHAI, MSQI and the
                // other measures are attached later through GetAttachedMeasuresOnCircuit. ToList
                // takes a snapshot of the array first.
                foreach (tLN node in metDevice.LN.Where(p => p.lnType == "MMXN_CUR_TYPE" || p.lnType == "MMXN_VOL_TYPE"
                                                    || p.lnType == "MMXN_COMPLETE_TYPE" || p.lnType == "MMXU_CUR_TYPE"
                                                    || p.lnType == "MMXU_VOL_TYPE" || p.lnType == "MMXU_COMPLETE_TYPE")
                                                 .ToList())
                {
                    AnalogCircuitObject model = new AnalogCircuitObject();
                    InputsObject currentCircuit = new InputsObject();
                    InputsObject voltageCircuit = new InputsObject();
                    model.CurrentInputs = currentCircuit;
                    model.VoltageInputs = voltageCircuit;
                    // inst must be a decimal integer; a non-numeric instance throws and ends the
                    // whole load through the outer catch.
                    model.Instance = int.Parse(node.inst);
                    model.LnClass = node.lnClass;
                    model.Prefix = node.prefix;

                    // The circuit name comes from the "d" attribute of NamPlt. If NamPlt exists
                    // but has no "d" DAI, this throws and ends the load.
                    tDOI nameplt = node.DOI.FirstOrDefault(p => p.name == "NamPlt");
                    if (nameplt != null)
                        model.Name = nameplt.DAI.FirstOrDefault(p => p.name == "d").Val[0].Value;

                    // A missing WirA or WirPhV defaults that side to "S". SaveCircuits treats "S"
                    // as the wiring that produces MMXN nodes.
                    tDOI wiring = node.DOI.FirstOrDefault(p => p.name == "WirA");
                    if (wiring != null)
                        currentCircuit.WiringType = wiring.DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value;
                    else
                        currentCircuit.WiringType = "S";

                    wiring = node.DOI.FirstOrDefault(p => p.name == "WirPhV");
                    if (wiring != null)
                        voltageCircuit.WiringType = wiring.DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value;
                    else
                        voltageCircuit.WiringType = "S";

                    // Only the voltage wiring decides open delta; a current wiring of "O" does not
                    // set it.
                    model.IsOpenDelta = voltageCircuit.WiringType == "O";

                    // The lnType suffix decides which inputs are enabled. Both InputsObject
                    // instances exist either way, so their wiring and phases are filled even for a
                    // single-type circuit.
                    switch (node.lnType)
                    {
                        case "MMXU_CUR_TYPE":
                        case "MMXN_CUR_TYPE":
                            model.Type = "current";
                            model.CurrentInputs.Enabled = true;
                            break;
                        case "MMXU_VOL_TYPE":
                        case "MMXN_VOL_TYPE":
                            model.Type = "voltage";
                            model.VoltageInputs.Enabled = true;
                            break;
                        default:
                            model.Type = "complete";
                            model.CurrentInputs.Enabled = true;
                            model.VoltageInputs.Enabled = true;
                            break;
                    }

                    // Each InRef DOI links one TCTR or TVTR input to this circuit. Its setSrcRef
                    // value names the source node, and its sAddr carries the phase address.
                    foreach (tDOI doi in node.DOI.Where(p => p.name.StartsWith("InRef")).ToList())
                    {
                        // Assumes every InRef has a setSrcRef DAI with at least one value;
                        // otherwise this throws and stops the load.
                        string sourceReference = doi.DAI.FirstOrDefault(p => p.name == "setSrcRef").Val[0].Value;

                        string sourceClass = string.Empty;
                        string sourceInstance = string.Empty;
                        // Expects the form written by CreateInRef, such as "@MET/TCTR3". Any other
                        // shape leaves class and instance empty, so the lookup below normally
                        // finds no node and the reference is skipped.
                        string[] sourceValues = sourceReference.Split('/');
                        if (sourceValues.Length == 2)
                        {
                            string node_stds_type = sourceValues[1];
                            if (node_stds_type.Contains("TCTR"))
                                sourceClass = "TCTR";
                            else
                                sourceClass = "TVTR";

                            // Instance is the text after the class name. For example, "TCTR3"
                            // splits on "TCTR" into "" and "3", giving "3". A second part that
                            // contains neither TCTR nor TVTR yields a one-element array, and
                            // indexing [1] throws.
                            sourceInstance = node_stds_type.Split(new string[] { sourceClass }, StringSplitOptions.None)[1];
                        }

                        // Falls back to phase A (address 10) when the sAddr does not have exactly
                        // four fields.
                        int inRefAddr = currentPhAInRefAddr;
                        sourceValues = doi.DAI.FirstOrDefault(p => p.name == "setSrcRef").sAddr.Split('|');
                        // Nodes written by CreateMMXULogicalNode or CreateMMXNLogicalNode use
                        // logical-node address 13 or 12, so CreateInRef adds no "|w6" suffix and
                        // the sAddr has four fields. For example, "13|0|15|0" yields 15, voltage
                        // phase B.
                        if (sourceValues.Length == 4)
                            inRefAddr = int.Parse(sourceValues[2]);

                        // The class match ignores case, but the instance must equal the parsed
                        // text exactly, so "03" would not find instance "3".
                        tLN sourceLn = metDevice.LN.FirstOrDefault(p => p.lnClass.ToUpper() == sourceClass.ToUpper() && p.inst == sourceInstance);
                        if (sourceLn != null)
                        {
                            // The source class picks the current or voltage side, and the address
                            // only picks the slot. A TCTR stored with address 14 still lands in
                            // the current side's PhaseA.
                            InputsObject refInputs = sourceClass == "TCTR" ? currentCircuit : voltageCircuit;

                            // Current and voltage addresses share cases, so 10 and 14 both mean
                            // phase A.
                            switch (inRefAddr)
                            {
                                case currentPhAInRefAddr:
                                case voltagePhAInRefAddr:
                                    refInputs.PhaseA = sourceLn;
                                    LinkedInputs.Add(refInputs.PhaseA);
                                    break;
                                case currentPhBInRefAddr:
                                case voltagePhBInRefAddr:
                                    refInputs.PhaseB = sourceLn;
                                    LinkedInputs.Add(refInputs.PhaseB);
                                    break;
                                case currentPhCInRefAddr:
                                case voltagePhCInRefAddr:
                                    refInputs.PhaseC = sourceLn;
                                    LinkedInputs.Add(refInputs.PhaseC);
                                    break;
                                // Neutral addresses 13 and 17, and any unrecognised address, all
                                // fill the Neutral slot.
                                default:
                                    refInputs.Neutral = sourceLn;
                                    LinkedInputs.Add(refInputs.Neutral);
                                    break;
                            }
                        }
                    }

                    // Nominal values come from the first linked phase of each side. A side with no
                    // linked phase gets 1000 for current or 230000 for voltage.
                    currentCircuit.NominalValue = LoadNominalValue("TCTR", currentCircuit);
                    voltageCircuit.NominalValue = LoadNominalValue("TVTR", voltageCircuit);
                    // Both nominal values are marked valid even when they are the defaults rather
                    // than values read from an input.
                    currentCircuit.IsNominalValueValid = voltageCircuit.IsNominalValueValid = true;

                    // Measures are looked up by this node's class and instance string, which also
                    // fills EnabledPMUs for the circuit.
                    model.Measures = GetAttachedMeasuresOnCircuit(node.lnClass, node.inst);

                    Circuits.Add(model);
                }
            }
            catch (Exception ex)
            {
                // Only logs the exception; the caller gets the partial Circuits collection with no
                // sign of the failure.
                logger.ErrorException("Error loading Analog Circuits.", ex);
            }

            return Circuits;
        }

        /// <summary>
        ///     Save your changes in the current configuration.
        /// </summary>
        /// <param name="newCircuits">Edited circuits.</param>
        public void SaveCircuits(ObservableCollection<AnalogCircuitObject> newCircuits)
        {
            try
            {
                // The queues hand out fixed pools of numbers: 32 data indexes for circuits, 4 for
                // PMU nodes and 96 for statistics nodes. Dequeuing an empty queue throws
                // InvalidOperationException, so a 33rd circuit aborts the save through the catch.
                // The analog number becomes the dataIndex in each sAddr, while the node's inst
                // stays circuit.Instance.
                Queue<int> lnQueue = new Queue<int>(Enumerable.Range(0, 32));
                Queue<int> pmuLnQueue = new Queue<int>(Enumerable.Range(0, 4));
                Queue<int> trendLnQueue = new Queue<int>(Enumerable.Range(0, 96));

                // Every measurement node is rebuilt below, so all nodes of these classes are
                // dropped first and everything else in MET is kept. The PMU, TRE and FLO lists do
                // the same for their own classes and treat a null LN array as empty.
                List<tLN> logicalNodes = metDevice.LN.ToList();
                logicalNodes.RemoveAll(p => p.lnClass == "MHAI" || p.lnClass == "MHAN" ||
                                        p.lnClass == "MMXN" || p.lnClass == "MMXU" || p.lnClass == "MSQI");

                List<tLN> pmuLogicalNodes = pmuDevice.LN != null ? pmuDevice.LN.ToList() : new List<tLN>();
                pmuLogicalNodes.RemoveAll(p => p.lnClass == "MMXN" || p.lnClass == "MMXU" || p.lnClass == "MSQI");

                List<tLN> trendLogicalNodes = trendDevice.LN != null ? trendDevice.LN.ToList() : new List<tLN>();
                trendLogicalNodes.RemoveAll(p => p.lnClass == "MMXN" || p.lnClass == "MMXU");

                List<tLN> floLogicalNodes = floDevice.LN != null ? floDevice.LN.ToList() : new List<tLN>();
                floLogicalNodes.RemoveAll(p => p.lnClass == "RFLO");

                // Restarted here so that only inputs referenced by the circuits being saved end up
                // linked. CreateReferences fills it while building the MMXN and MMXU nodes.
                LinkedInputs = new List<tLN>();
                List<tLN> analogLogicalNodes = new List<tLN>();
                List<tLN> pmuMsqiLogicalNodes = new List<tLN>();
                List<tLN> rfloLogicalNodes = new List<tLN>();
                // Shared by ref across all PMU.CreateLogicalNodes calls of this save, so numbering
                // continues from one circuit to the next.
                int pmuMsqiLastDoNumber = 1;
                List<tLN> statisticsLogicalNodes = new List<tLN>();

                foreach (AnalogCircuitObject circuit in newCircuits)
                {
                    // Every circuit that passes consumes one data index, whatever its type.
                    if (circuit.CurrentInputs != null || circuit.VoltageInputs != null)
                    {
                        int analogInstance = lnQueue.Dequeue();

                        // Current wiring is used by default. A voltage circuit uses its voltage
                        // wiring, and a complete circuit switches to voltage wiring only when the
                        // current side is "S". So a complete circuit with current "S" and voltage
                        // "O" takes the MMXU branch.
                        string wiring = circuit.CurrentInputs.WiringType;
                        if (circuit.Type == "voltage")
                        {
                            wiring = circuit.VoltageInputs.WiringType;
                        }
                        else if (circuit.Type == "complete" && wiring == "S")
                        {
                            wiring = circuit.VoltageInputs.WiringType;
                        }

                        tLN mmxLogicalNode;
                        // Single wiring yields an MMXN with an MHAN; any other wiring yields an
                        // MMXU with an MSQI and an MHAI. A builder returns null after logging a
                        // failure, and nulls are filtered before the LN arrays are written.
                        if (wiring == "S")
                        {
                            mmxLogicalNode = CreateMMXNLogicalNode(circuit, analogInstance);
                            analogLogicalNodes.Add(mmxLogicalNode);
                            analogLogicalNodes.Add(CreateMHANLogicalNode(circuit, mmxLogicalNode, analogInstance));
                        }
                        else
                        {
                            // The MMXU node is built first because the MSQI and MHAI nodes take it
                            // as the target of their InRef1.
                            mmxLogicalNode = CreateMMXULogicalNode(circuit, analogInstance);
                            analogLogicalNodes.Add(mmxLogicalNode);
                            analogLogicalNodes.Add(CreateMSQILogicalNode(circuit, mmxLogicalNode, analogInstance));
                            analogLogicalNodes.Add(CreateMHAILogicalNode(circuit, mmxLogicalNode, analogInstance));
                        }

                        // Collects, without nulls, every node created so far in this save. An
                        // enabled measure that matches one of them by prefix, class and instance
                        // is not created again.
                        List<tLN> analogLogicalNodesWithNulls = analogLogicalNodes.Concat(pmuMsqiLogicalNodes).Concat(rfloLogicalNodes).ToList();
                        analogLogicalNodesWithNulls = analogLogicalNodesWithNulls.Where(o => o != null).ToList();

                        foreach (MeasureObject measure in circuit.Measures)
                        {
                            tLN measureLogicalNode = analogLogicalNodesWithNulls
                                .FirstOrDefault(o => o.prefix == measure.Prefix && o.lnClass == measure.LnClass && o.inst == measure.Instance);

                            // Disabled measures are never rebuilt; their old nodes were already
                            // removed, so turning a measure off deletes it. Measures whose node
                            // already exists are skipped.
                            if (measure.Enabled && measureLogicalNode == null)
                            {
                                // Measure types without a case here, such as MSQI, MHAN or MHAI,
                                // need no node of their own because the circuit nodes above
                                // already provide them.
                                switch (measure.Type)
                                {
                                    case MeasurementsType.RFLO:
                                        rfloLogicalNodes.Add(ImpedanceFaultLocator.CreateLogicalNode(circuit, measure, analogInstance));
                                        break;
                                    case MeasurementsType.PMU_MMXU:
                                    case MeasurementsType.PMU_MMXN:
                                        // PMU measures of class MSQI are skipped here.
                                        if (measure.LnClass != "MSQI")
                                        {
                                            pmuMsqiLogicalNodes = pmuMsqiLogicalNodes.Concat(PMU.CreateLogicalNodes(circuit, measure, wiring, ref pmuMsqiLastDoNumber, ref pmuLnQueue)).ToList();
                                        }
                                        break;
                                    case MeasurementsType.MHAN:
                                    case MeasurementsType.MMXN:
                                    case MeasurementsType.MMXU:
                                        ClcMthEnum clcMth = ClcMthEnum.RMS;
                                        // The measure prefix is parsed case-sensitively into the
                                        // calculation method passed to the statistics node.
                                        Enum.TryParse<ClcMthEnum>(measure.Prefix, false, out clcMth);

                                        // The statistics node follows the circuit's wiring, not
                                        // the measure's class, and each one takes the next trend
                                        // number. A 97th statistics node throws and aborts the
                                        // save.
                                        if (wiring == "S")
                                        {
                                            statisticsLogicalNodes.Add(Statistics.CreateMMXNStatisticsLogicalNode(circuit, clcMth, trendLnQueue.Dequeue(), trendDevice));
                                        }
                                        else
                                        {
                                            statisticsLogicalNodes.Add(Statistics.CreateMMXUStatisticsLogicalNode(circuit, clcMth, trendLnQueue.Dequeue(), trendDevice));
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                // The LN arrays are only replaced after the loop, so an exception inside it leaves
                // every device's node list as it was. Kept nodes come first and new ones follow.
                metDevice.LN = logicalNodes.Concat(analogLogicalNodes.Where(o => o != null)).ToArray();
                pmuDevice.LN = pmuLogicalNodes.Concat(pmuMsqiLogicalNodes.Where(o => o != null)).ToArray();
                trendDevice.LN = trendLogicalNodes.Concat(statisticsLogicalNodes.Where(o => o != null)).ToArray();
                floDevice.LN = floLogicalNodes.Concat(rfloLogicalNodes.Where(o => o != null)).ToArray();

                // Needs Circuits from an earlier LoadCircuits as the old state; without a prior
                // load it is null.
                Thresholds.UpdateThresholds(newCircuits, Circuits);

                // Runs after the LN arrays are replaced, so the recorders and statistics see the
                // rebuilt nodes. Statistics references are refreshed only when the STC recorder is
                // enabled.
                Recorder.UpdateMeasureReferences(RecorderType.TRC);
                Recorder.UpdateMeasureReferences(RecorderType.CRC);
                if (Recorder.RecorderIsEnabledByCortec(RecorderType.STC))
                {
                    Statistics.UpdateMeasureReferences(trendDevice);
                }

                // Inputs that no saved circuit linked through CreateReferences are removed from
                // MET, so unlinking the last phase from a TCTR or TVTR deletes that input node.
                List<tLN> associatedInputs = GetAllInputs().Except(LinkedInputs).ToList();
                metDevice.LN = metDevice.LN.ToList().Except(associatedInputs).ToArray();

                // Templates are updated last so they cover the node types just written.
                UpdateCircuitsDataTypeTemplates();

                // Flags the active configuration as changed even if some node builders failed and
                // logged.
                Parameters.MustSave = true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving Analog Circuits.", ex);
            }
        }

        /// <summary>
        ///     Remove logical nodes modified in the current configuration.
        /// </summary>
        /// <param name="item">Removed circuit.</param>
        public bool RemoveCircuitReferences(AnalogCircuitObject item)
        {
            try
            {
                // Only the RADR_HI and RADR_LO recorder channels are checked for references to the
                // circuit.
                List<tLN> recorderLogicalNodes = recDevice.LN.Where(p => p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE").ToList();
                List<tLN> filteredRecorderNodes = new List<tLN>();

                foreach (tLN recorderNode in recorderLogicalNodes)
                {
                    // Assumes each such channel has a SrcRef DOI with a setSrcRef value; a missing
                    // one throws, and the method logs and returns false.
                    string srcRefValue = recorderNode.DOI.FirstOrDefault(p => p.name == "SrcRef").DAI.FirstOrDefault(p => p.name == "setSrcRef").Val[0].Value;
                    tLN sourceNode = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(metDevice, srcRefValue);
                    if (sourceNode != null && sourceNode.lnClass == item.LnClass && sourceNode.inst == item.Instance.ToString())
                    {
                        filteredRecorderNodes.Add(recorderNode);
                    }
                }
                // Thresholds are removed for the matching channels only. The circuit's logical
                // nodes stay in place until SaveCircuits rebuilds the devices.
                Thresholds.RemoveThresholds(filteredRecorderNodes);

                // Uses the same lookup as LoadCircuits, so the measures found also include PMU,
                // TRE and FLO nodes with the same instance.
                List<MeasureObject> measures = GetAttachedMeasuresOnCircuit(item.LnClass, item.Instance.ToString());

                if (bseDevice.LN0 != null && bseDevice.LN0.DataSet != null)
                {
                    // Selects every BSE dataset in which at least one FCDA matches a measure by
                    // class and instance, and removes them in one call.
                    var datasetsList = bseDevice.LN0.DataSet.Where(o => o.FCDA.Any(p => measures.Any(q => q.LnClass == p.lnClass && q.Instance == p.lnInst))).ToList();

                    Components.Dataset.Model.DatasetModel.RemoveDatasets(bseDevice, Parameters.ActiveConfiguration.SCLObject, datasetsList, "PMU");
                }

                // True means the references were processed without an exception, even when nothing
                // matched.
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error removing a Circuit Reference [{0}{1}].", item.LnClass, item.Instance), ex);
                // false signals the failure to the caller after logging, instead of letting the
                // exception propagate.
                return false;
            }
        }

        /// <summary>
        ///     Updates the Data Type Templates used by the analog circuits.
        /// </summary>
        public void UpdateCircuitsDataTypeTemplates()
        {
            // Uses the active configuration and driver directly, so it works without the cached
            // template fields.
            var activeConfiguration = Parameters.ActiveConfiguration.SCLObject;

            var generalParametersTemplate = Parameters.ActiveDriver.MeasurementDataTypeTemplates;

            // MET Logical Device.
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "TCTR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "TVTR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MHAI_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MHAI_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MHAI_COMPLETE_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MHAN_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MHAN_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MHAN_COMPLETE_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MMXN_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MMXN_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MMXN_COMPLETE_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MMXU_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MMXU_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MMXU_COMPLETE_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MSQI_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MSQI_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "MET", "MSQI_COMPLETE_TYPE");

            // PMU Logical Device.
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MMXN_PMU_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MMXN_PMU_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MMXN_PMU_COMPLETE_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MMXU_PMU_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MMXU_PMU_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MMXU_PMU_COMPLETE_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MSQI_PMU_CUR_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MSQI_PMU_VOL_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "PMU", "MSQI_PMU_COMPLETE_TYPE");

            // TRE Logical Device.
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "TRE", "MMXU_COMPLETE_STATISTICS_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "TRE", "MMXU_VOL_STATISTICS_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "TRE", "MMXU_CUR_STATISTICS_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "TRE", "MMXN_COMPLETE_STATISTICS_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "TRE", "MMXN_VOL_STATISTICS_TYPE");
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "TRE", "MMXN_CUR_STATISTICS_TYPE");

            // FLO Logical Device.
            Components.IEC61850.Util.SCLObjectManagerBase.UpdateDataTypeTemplates(activeConfiguration, generalParametersTemplate, "FLO", "RFLO_TYPE");
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Builds a three-phase MMXU node at logical-node address 13. The sAddr fields are logical
        /// node, data index, data object and attribute. The data-object numbers (A 0, MinPhVPhs 1,
        /// Hz 2, MaxPhVPhs 3, MinAPhs 6, MaxAPhs 7, PPV 8, PhV 9, totals 20 to 23, per-phase power
        /// 24 to 27, WirA 28, WirPhV 29, NamPlt 30) are fixed per lnType. Exceptions are logged and
        /// give null.
        /// </summary>
        private tLN CreateMMXULogicalNode(AnalogCircuitObject circuit, int dataIndex)
        {
            try
            {
                string lnType;
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MMXU_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MMXU_VOL_TYPE";
                        break;
                    default:
                        lnType = "MMXU_COMPLETE_TYPE";
                        break;
                }

                List<tDOI> dois = new List<tDOI>();
                List<tDOI> inRefList = new List<tDOI>();
                int inRefIndex = 1;

                // The constant is used only for its numeric value 13, the logical-node address
                // shared by every DOI in this node.
                int lnAddr = currentNeutralInRefAddr;
                // The name plate is written at data object 30, attribute 0, with the circuit name
                // as its value.
                dois.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDOINamPlt(lnAddr, dataIndex, 30, 0, "w6", circuit.Name));
                dois.Add(CreateDOI("Hz", 2, lnAddr, dataIndex));

                if (circuit.Type != "voltage")
                {
                    dois.Add(CreateDOI("A", 0, lnAddr, dataIndex));
                    dois.Add(CreateDOI("MinAPhs", 6, lnAddr, dataIndex));
                    dois.Add(CreateDOI("MaxAPhs", 7, lnAddr, dataIndex));
                    dois.Add(CreateDOIWiring("WirA", circuit.CurrentInputs.WiringType, 28, lnAddr, dataIndex));

                    // The ref index is shared between the current and voltage calls, so InRef
                    // numbering continues. A complete circuit with three current and three voltage
                    // phases gets InRef1 to InRef3 for current and InRef4 to InRef6 for voltage.
                    CreateReferences("TCTR", circuit.CurrentInputs, currentNeutralInRefAddr, dataIndex, ref inRefIndex, ref inRefList, circuit.CurrentInputs.NominalValue);
                }

                if (circuit.Type != "current")
                {
                    dois.Add(CreateDOI("PhV", 9, lnAddr, dataIndex));
                    dois.Add(CreateDOI("PPV", 8, lnAddr, dataIndex));
                    dois.Add(CreateDOI("MinPhVPhs", 1, lnAddr, dataIndex));
                    dois.Add(CreateDOI("MaxPhVPhs", 3, lnAddr, dataIndex));
                    dois.Add(CreateDOIWiring("WirPhV", circuit.VoltageInputs.WiringType, 29, lnAddr, dataIndex));

                    // CreateReferences also writes the nominal value and ratio into each linked
                    // input node and adds it to LinkedInputs.
                    CreateReferences("TVTR", circuit.VoltageInputs, currentNeutralInRefAddr, dataIndex, ref inRefIndex, ref inRefList, circuit.VoltageInputs.NominalValue);
                }

                if (circuit.Type == "complete")
                {
                    dois.Add(CreateDOI("TotVA", 20, lnAddr, dataIndex));
                    dois.Add(CreateDOI("TotW", 21, lnAddr, dataIndex));
                    dois.Add(CreateDOI("TotVAr", 22, lnAddr, dataIndex));
                    dois.Add(CreateDOI("TotPF", 23, lnAddr, dataIndex));
                    dois.Add(CreateDOI("W", 24, lnAddr, dataIndex));
                    dois.Add(CreateDOI("VA", 25, lnAddr, dataIndex));
                    dois.Add(CreateDOI("VAr", 26, lnAddr, dataIndex));
                    dois.Add(CreateDOI("PF", 27, lnAddr, dataIndex));
                }

                dois = dois.Concat(inRefList).ToList();

                // The prefix is empty and the instance is the circuit's own, so LoadCircuits later
                // finds this node by circuit.Instance.
                return Components.IEC61850.Util.SCLObjectManagerBase.CreateLogicalNode(lnType, "MMXU", string.Empty, circuit.Instance, dois);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating MMXU logical node [inst = {0}].", circuit.Instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Single-phase counterpart of the MMXU builder, at logical-node address 12 and with data
        /// objects Vol 0, Amp 1, Hz 2, Watt 3, VolAmpr 4, VolAmp 5, PwrFact 6 and NamPlt 30. These
        /// names all fall to CreateDOI's default branch, so each gets a single mag, t and q.
        /// Returns null after logging on failure.
        /// </summary>
        public tLN CreateMMXNLogicalNode(AnalogCircuitObject circuit, int dataIndex)
        {
            try
            {
                string lnType;
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MMXN_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MMXN_VOL_TYPE";
                        break;
                    default:
                        lnType = "MMXN_COMPLETE_TYPE";
                        break;
                }

                List<tDOI> dois = new List<tDOI>();
                List<tDOI> inRefList = new List<tDOI>();
                int inRefIndex = 1;

                // Numeric value 12; the InRef DOIs of this node use the same address, so their
                // sAddr also has no "|w6" suffix.
                int lnAddr = currentPhCInRefAddr;
                dois.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDOINamPlt(lnAddr, dataIndex, 30, 0, "w6", circuit.Name));
                dois.Add(CreateDOI("Hz", 2, lnAddr, dataIndex));

                if (circuit.Type != "voltage")
                {
                    dois.Add(CreateDOI("Amp", 1, lnAddr, dataIndex));

                    // Same shared InRef numbering and nominal/ratio writes as in the MMXU builder.
                    CreateReferences("TCTR", circuit.CurrentInputs, currentPhCInRefAddr, dataIndex, ref inRefIndex, ref inRefList, circuit.CurrentInputs.NominalValue);
                }

                if (circuit.Type != "current")
                {
                    dois.Add(CreateDOI("Vol", 0, lnAddr, dataIndex));

                    CreateReferences("TVTR", circuit.VoltageInputs, currentPhCInRefAddr, dataIndex, ref inRefIndex, ref inRefList, circuit.VoltageInputs.NominalValue);
                }

                if (circuit.Type == "complete")
                {
                    dois.Add(CreateDOI("Watt", 3, lnAddr, dataIndex));
                    dois.Add(CreateDOI("VolAmpr", 4, lnAddr, dataIndex));
                    dois.Add(CreateDOI("VolAmp", 5, lnAddr, dataIndex));
                    dois.Add(CreateDOI("PwrFact", 6, lnAddr, dataIndex));
                }

                dois = dois.Concat(inRefList).ToList();

                return Components.IEC61850.Util.SCLObjectManagerBase.CreateLogicalNode(lnType, "MMXN", string.Empty, circuit.Instance, dois);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating MMXN logical node [inst = {0}].", circuit.Instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Collects the measure nodes bound to a circuit by instance string across MET, TRE and
        /// PMU, plus the RFLO nodes in FLO whose reference circuit matches both class and instance.
        /// Any exception returns an empty list, because measures is only assigned at the end.
        /// </summary>
        public List<MeasureObject> GetAttachedMeasuresOnCircuit(string lnClass, string instance)
        {
            List<MeasureObject> measures = new List<MeasureObject>();

            try
            {
                // Only class "MMXU" selects the three-phase type list; every other class, MMXN
                // included, uses the single-phase list.
                List<string> types = lnClass == "MMXU" ? Components.IEC61850.Util.Constants.ThreePhaseLogicalNodeTypes : Components.IEC61850.Util.Constants.SinglePhaseLogicalNodeTypes;

                // Matches on lnType and instance only, not on class.
                List<tLN> logicalNodes = metDevice.LN.Where(o => types.Contains(o.lnType) && o.inst == instance).ToList();

                if (trendDevice.LN != null)
                {
                    var trendLogicalNodes = trendDevice.LN.Where(o => types.Contains(o.lnType) && o.inst == instance).ToList();
                    logicalNodes = logicalNodes.Concat(trendLogicalNodes).Distinct().ToList();
                }

                if (pmuDevice.LN != null)
                {
                    var pmuLogicalNodes = pmuDevice.LN.Where(o => types.Contains(o.lnType) && o.inst == instance).ToList();
                    logicalNodes = logicalNodes.Concat(pmuLogicalNodes).Distinct().ToList();
                    // Records each PMU MMXN or MMXU found as prefix + class + instance.
                    // EnabledPMUs must already be non-null, as LoadCircuits makes it; a null list
                    // makes Concat throw and this call return an empty list.
                    EnabledPMUs = EnabledPMUs.Concat(pmuLogicalNodes.Where(o => o.lnClass == "MMXN" || o.lnClass == "MMXU").Select(o => o.prefix + o.lnClass + o.inst)).Distinct().ToList();
                }

                if (floDevice.LN != null)
                {
                    // Each RFLO node is resolved to its measured circuit. A node whose reference
                    // cannot be resolved to a non-null node throws and ends the whole lookup.
                    foreach (tLN refNode in floDevice.LN)
                    {
                        tLN measuredNode = ImpedanceFaultLocator.GetReferenceCircuit(metDevice, refNode);
                        if (measuredNode.lnClass == lnClass && measuredNode.inst == instance)
                        {
                            logicalNodes.Add(refNode);
                        }
                    }
                }

                // Every measure found is reported as enabled; SaveCircuits reads that flag to
                // decide whether it is rebuilt.
                measures = logicalNodes.Select(o => new MeasureObject
                {
                    LnClass = o.lnClass,
                    Instance = o.inst,
                    Prefix = o.prefix,
                    Type = GetMeasurementType(o),
                    Enabled = true,
                    Data = GetData(o)
                }).ToList();
            }
            catch (Exception ex)
            {
                // The log names the circuit as class followed by instance, such as MMXU1.
                logger.ErrorException(String.Format("Error getting attached measures on {0}{1}.", lnClass, instance), ex);
            }

            return measures;
        }

        /// <summary>
        /// Builds the sequence node paired with an MMXU, at logical-node address 16, with SeqA at
        /// data object 1 and SeqV at 0. If the circuit has no MSQI measure, or its Data is not a
        /// SequenceNamesObject, the read below throws and the method logs and returns null;
        /// SaveCircuits then drops it.
        /// </summary>
        private tLN CreateMSQILogicalNode(AnalogCircuitObject circuit, tLN referenceNode, int dataIndex)
        {
            try
            {
                // Constant used only for its numeric value 16.
                int lnAddr = voltagePhCInRefAddr;
                List<tDOI> dois = new List<tDOI>();
                string lnType;
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MSQI_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MSQI_VOL_TYPE";
                        break;
                    default:
                        lnType = "MSQI_COMPLETE_TYPE";
                        break;
                }

                // Missing names fall back below to the defaults "IS+", "IS-", "IS0", "VS+", "VS-"
                // and "VS0". Only null is replaced, so an empty name read by GetSequenceName stays
                // empty.
                SequenceNamesObject seqNames = (SequenceNamesObject)circuit.Measures.FirstOrDefault(o => o.LnClass == "MSQI").Data;
                if (seqNames == null)
                {
                    seqNames = new SequenceNamesObject();
                }

                if (circuit.Type != "voltage")
                {
                    List<tSDI> sdis = new List<tSDI>();
                    // c1, c2 and c3 are the positive, negative and zero components, at attribute
                    // offsets 0, 4 and 8 (see CreateSequence).
                    sdis.Add(CreateSequence("c1", lnAddr, 1, dataIndex, seqNames.PositiveSequenceCurrentName ?? "IS+"));
                    sdis.Add(CreateSequence("c2", lnAddr, 1, dataIndex, seqNames.NegativeSequenceCurrentName ?? "IS-"));
                    sdis.Add(CreateSequence("c3", lnAddr, 1, dataIndex, seqNames.ZeroSequenceCurrentName ?? "IS0"));
                    dois.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI("SeqA", null, sdis, null));
                }

                if (circuit.Type != "current")
                {
                    List<tSDI> sdis = new List<tSDI>();
                    sdis.Add(CreateSequence("c1", lnAddr, 0, dataIndex, seqNames.PositiveSequenceVoltageName ?? "VS+"));
                    sdis.Add(CreateSequence("c2", lnAddr, 0, dataIndex, seqNames.NegativeSequenceVoltageName ?? "VS-"));
                    sdis.Add(CreateSequence("c3", lnAddr, 0, dataIndex, seqNames.ZeroSequenceVoltageName ?? "VS0"));
                    dois.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI("SeqV", null, sdis, null));
                }

                // A single InRef1 points at the MMXU node. Logical-node address 16 makes
                // CreateInRef append "|w6", so the sAddr has five fields.
                var lnType1 = CreateInRef(String.Format("{0}1", "InRef"), lnAddr, dataIndex, currentPhAInRefAddr, referenceNode);
                dois.Add(lnType1);

                return Components.IEC61850.Util.SCLObjectManagerBase.CreateLogicalNode(lnType, "MSQI", string.Empty, circuit.Instance, dois);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating MSQI logical node [inst = {0}].", circuit.Instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the harmonic node paired with an MMXU, at logical-node address 19, with ThdPhV at
        /// data object 0 and ThdA at 1. Each has four phase SDIs that carry only cVal.mag, because
        /// CreatePhase turns off the angle and average values for these two names.
        /// </summary>
        private tLN CreateMHAILogicalNode(AnalogCircuitObject circuit, tLN referenceNode, int dataIndex)
        {
            try
            {
                // Literal logical-node address of every MHAI attribute.
                int lnAddr = 19;
                List<tDOI> dois = new List<tDOI>();
                string lnType;
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MHAI_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MHAI_VOL_TYPE";
                        break;
                    default:
                        lnType = "MHAI_COMPLETE_TYPE";
                        break;
                }

                // Voltage THD is written for voltage and complete circuits, and current THD for
                // current and complete ones.
                if (circuit.Type != "current")
                {
                    List<tSDI> sdis = new List<tSDI>();
                    sdis.Add(CreatePhase("ThdPhV", "phsA", lnAddr, 0, dataIndex));
                    sdis.Add(CreatePhase("ThdPhV", "phsB", lnAddr, 0, dataIndex));
                    sdis.Add(CreatePhase("ThdPhV", "phsC", lnAddr, 0, dataIndex));
                    sdis.Add(CreatePhase("ThdPhV", "neut", lnAddr, 0, dataIndex));
                    dois.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI("ThdPhV", null, sdis, null));
                }

                if (circuit.Type != "voltage")
                {
                    List<tSDI> sdis = new List<tSDI>();
                    sdis.Add(CreatePhase("ThdA", "phsA", lnAddr, 1, dataIndex));
                    sdis.Add(CreatePhase("ThdA", "phsB", lnAddr, 1, dataIndex));
                    sdis.Add(CreatePhase("ThdA", "phsC", lnAddr, 1, dataIndex));
                    sdis.Add(CreatePhase("ThdA", "neut", lnAddr, 1, dataIndex));
                    dois.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI("ThdA", null, sdis, null));
                }

                // Points the harmonic node back at the MMXU node passed in by SaveCircuits.
                var lnType1 = CreateInRef(String.Format("{0}1", "InRef"), lnAddr, dataIndex, currentPhAInRefAddr, referenceNode);
                dois.Add(lnType1);

                return Components.IEC61850.Util.SCLObjectManagerBase.CreateLogicalNode(lnType, "MHAI", string.Empty, circuit.Instance, dois);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating MHAI logical node [inst = {0}].", circuit.Instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the harmonic node paired with an MMXN, at logical-node address 14, with ThdVol at
        /// data object 0 and ThdAmp at 1. Both use CreateDOI's default branch, giving a mag, t and
        /// q each.
        /// </summary>
        public tLN CreateMHANLogicalNode(AnalogCircuitObject circuit, tLN referenceNode, int dataIndex)
        {
            try
            {
                // Constant used only for its numeric value 14. Since 14 is neither 12 nor 13, the
                // InRef sAddr gets the "|w6" suffix.
                int lnAddr = voltagePhAInRefAddr;
                List<tDOI> dois = new List<tDOI>();
                string lnType;
                switch (circuit.Type)
                {
                    case "current":
                        lnType = "MHAN_CUR_TYPE";
                        break;
                    case "voltage":
                        lnType = "MHAN_VOL_TYPE";
                        break;
                    default:
                        lnType = "MHAN_COMPLETE_TYPE";
                        break;
                }

                // Same rule as the MHAI builder: voltage THD unless the circuit is current-only,
                // current THD unless it is voltage-only.
                if (circuit.Type != "current")
                {
                    dois.Add(CreateDOI("ThdVol", 0, lnAddr, dataIndex));
                }

                if (circuit.Type != "voltage")
                {
                    dois.Add(CreateDOI("ThdAmp", 1, lnAddr, dataIndex));
                }

                var lnType1 = CreateInRef(String.Format("{0}1", "InRef"), lnAddr, dataIndex, currentPhAInRefAddr, referenceNode);
                dois.Add(lnType1);

                return Components.IEC61850.Util.SCLObjectManagerBase.CreateLogicalNode(lnType, "MHAN", string.Empty, circuit.Instance, dois);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating MHAN logical node [inst = {0}].", circuit.Instance), ex);
                return null;
            }
        }

        /// <summary>
        /// Each sequence component takes a block of four attributes: c1 uses mag 0, quality 1, time
        /// 2 and angle 3; c2 adds 4 and c3 adds 8. For example, c2 gives mag 4, q 5, t 6 and angle
        /// 7. The third field is 12, 13 or 14 for c1, c2 or c3 and is passed to MMXXBase as text.
        /// </summary>
        private tSDI CreateSequence(string sdiName, int lnAddr, int doAddr, int dataIndex, string seqName = "")
        {
            int magAddr = 0;
            int magStAddr = 3;
            int qualityAddt = 1;
            int timeAddr = 2;
            int inRefAddr = currentPhCInRefAddr;
            // Any other sdiName keeps the c1 addresses.
            switch (sdiName)
            {
                case "c2":
                    magAddr = magAddr + 4;
                    magStAddr = magStAddr + 4;
                    qualityAddt = qualityAddt + 4;
                    timeAddr = timeAddr + 4;
                    inRefAddr = currentNeutralInRefAddr;
                    break;
                case "c3":
                    magAddr = magAddr + 8;
                    magStAddr = magStAddr + 8;
                    qualityAddt = qualityAddt + 8;
                    timeAddr = timeAddr + 8;
                    inRefAddr = voltagePhAInRefAddr;
                    break;
            }
            return MMXXBase.CreateSequence(
            sdiName, "instCVal", lnAddr, dataIndex, doAddr, magAddr, magStAddr, timeAddr, qualityAddt, "w6", inRefAddr.ToString(), seqName);
        }

        /// <summary>
        /// Builds one phase of a measured data object. Base attributes are mag 0, q 1, t 2, angle
        /// 3, average mag 16 and average angle 17. Phases B and BC add 4 (averages 2), C and CA add
        /// 8 (averages 4), and neutral adds 12 (averages 6). For example, phsC of "A" at logical
        /// node 13, data index 2, data object 0 gives cVal mag 8 and angle 11, instCVal 20 and 21,
        /// t 10 and q 9.
        /// </summary>
        private tSDI CreatePhase(string doName, string sdiName, int lnAddr, int doAddr, int dataIndex)
        {
            int magAddr = 0;
            int magStAddr = 3;
            // The constants are used only as the numbers 16 and 17, the base average addresses.
            int avgMagAddr = voltagePhCInRefAddr;
            int avgMagStAddr = voltageNeutralInRefAddr;
            int qualityAddr = 1;
            int timeAddr = 2;
            switch (sdiName)
            {
                case "phsB":
                case "phsBC":
                    magAddr = magAddr + 4;
                    magStAddr = magStAddr + 4;
                    avgMagAddr = avgMagAddr + 2;
                    avgMagStAddr = avgMagStAddr + 2;
                    qualityAddr = qualityAddr + 4;
                    timeAddr = timeAddr + 4;
                    break;
                case "phsC":
                case "phsCA":
                    magAddr = magAddr + 8;
                    magStAddr = magStAddr + 8;
                    avgMagAddr = avgMagAddr + 4;
                    avgMagStAddr = avgMagStAddr + 4;
                    qualityAddr = qualityAddr + 8;
                    timeAddr = timeAddr + 8;
                    break;
                case "neut":
                    magAddr = magAddr + currentPhCInRefAddr;
                    magStAddr = magStAddr + currentPhCInRefAddr;
                    avgMagAddr = avgMagAddr + 6;
                    avgMagStAddr = avgMagStAddr + 6;
                    qualityAddr = qualityAddr + currentPhCInRefAddr;
                    timeAddr = timeAddr + currentPhCInRefAddr;
                    break;
            }

            // The THD data objects get no angle attribute in cVal.
            bool hasAvg = doName != "ThdPhV" && doName != "ThdA";

            tSDI mag = CreateMeasuredValue("cVal", dataIndex, lnAddr, doAddr, magAddr, magStAddr, hasAvg);

            List<tSDI> sdis = new List<tSDI> { mag };
            // Only phase currents and phase voltages carry the second value, instCVal, built from
            // the average addresses.
            if (doName == "A" || doName == "PhV")
            {
                sdis.Add(CreateMeasuredValue("instCVal", dataIndex, lnAddr, doAddr, avgMagAddr, avgMagStAddr));
            }

            List<tDAI> dais = new List<tDAI>();
            // Time and quality addresses have four fields with no "w6" suffix, unlike the measured
            // values.
            dais.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("t", String.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, timeAddr)));
            dais.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("q", String.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, qualityAddr)));

            return Components.IEC61850.Util.SCLObjectManagerBase.CreateSDI(sdiName, daiList: dais, sdiList: sdis);
        }

        /// <summary>
        /// For each linked phase, in the order A, B, C, neutral, this adds one InRef DOI, records
        /// the input in LinkedInputs, and writes the circuit's nominal value and the derived ratio
        /// into the input node. Missing phases consume no index: with only A and C linked, InRef1
        /// gets address 10 and InRef2 gets address 12 on the current side.
        /// </summary>
        private void CreateReferences(string inputType, InputsObject inputs, int lnAddr, int dataIndex,
                                      ref int inRefIndex, ref List<tDOI> inRefList, decimal nominalValue)
        {
            // Any inputType other than "TCTR" uses the voltage addresses 14 to 17.
            Dictionary<string, int> inRefPhases = inputType == "TCTR" ? currentInRefPhases : voltageInRefPhases;

            if (inputs.PhaseA != null)
            {
                if (LinkedInputs != null)
                {
                    LinkedInputs.Add(inputs.PhaseA);
                }

                // inRefIndex is incremented after use, so the caller's counter points at the next
                // free InRef number.
                inRefList.Add(CreateInRef(String.Format("{0}{1}", "InRef", inRefIndex++),
                              lnAddr, dataIndex, inRefPhases["A"], inputs.PhaseA));
                SaveNominalValue(inputs.PhaseA, nominalValue);
                SaveRatioValue(inputs.PhaseA, GetRatioValue(inputType, inputs.PhaseA, nominalValue));
            }

            if (inputs.PhaseB != null)
            {
                if (LinkedInputs != null)
                {
                    LinkedInputs.Add(inputs.PhaseB);
                }

                inRefList.Add(CreateInRef(String.Format("{0}{1}", "InRef", inRefIndex++),
                              lnAddr, dataIndex, inRefPhases["B"], inputs.PhaseB));
                SaveNominalValue(inputs.PhaseB, nominalValue);
                SaveRatioValue(inputs.PhaseB, GetRatioValue(inputType, inputs.PhaseB, nominalValue));
            }

            if (inputs.PhaseC != null)
            {
                if (LinkedInputs != null)
                {
                    LinkedInputs.Add(inputs.PhaseC);
                }

                inRefList.Add(CreateInRef(String.Format("{0}{1}", "InRef", inRefIndex++),
                              lnAddr, dataIndex, inRefPhases["C"], inputs.PhaseC));
                SaveNominalValue(inputs.PhaseC, nominalValue);
                SaveRatioValue(inputs.PhaseC, GetRatioValue(inputType, inputs.PhaseC, nominalValue));
            }

            if (inputs.Neutral != null)
            {
                if (LinkedInputs != null)
                {
                    LinkedInputs.Add(inputs.Neutral);
                }

                inRefList.Add(CreateInRef(String.Format("{0}{1}", "InRef", inRefIndex++),
                              lnAddr, dataIndex, inRefPhases["N"], inputs.Neutral));
                SaveNominalValue(inputs.Neutral, nominalValue);
                SaveRatioValue(inputs.Neutral, GetRatioValue(inputType, inputs.Neutral, nominalValue));
            }
        }

        private tDOI CreateInRef(string name, int lnAddr, int dataIndex, int inRefAddr, tLN referenceNode)
        {
            // A null prefix formats as empty text.
            string setSrcRef = string.Format("@{0}/{1}{2}{3}", "MET", referenceNode.prefix, referenceNode.lnClass, referenceNode.inst);

            // Four fields with a trailing 0. For example, an MHAN at address 14, data index 0,
            // pointing at phase A becomes "14|0|10|0|w6" after the check below.
            string setSrcRefAddress = string.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, inRefAddr, 0);
            if (lnAddr != currentPhCInRefAddr && lnAddr != currentNeutralInRefAddr)
            {
                setSrcRefAddress = setSrcRefAddress + "|w6";
            }

            tDAI dai = Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("setSrcRef", setSrcRefAddress, null, setSrcRef);

            return Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI(name, daiList: new List<tDAI> { dai });
        }

        /// <summary>
        /// Produces a named SDI whose mag.f sits at the given attribute address and, when hasAng is
        /// true, an ang.f at angAddr. For example, lnAddr 12, dataIndex 1, doAddr 2, magAddr 0
        /// gives "12|1|2|0|w6".
        /// </summary>
        public tSDI CreateMeasuredValue(string name, int dataIndex, int lnAddr, int doAddr, int magAddr, int angAddr, bool hasAng = true)
        {
            tDAI dai = Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("f", string.Format("{0}|{1}|{2}|{3}|{4}", lnAddr, dataIndex, doAddr, magAddr, "w6"));
            tSDI sdi = Components.IEC61850.Util.SCLObjectManagerBase.CreateSDI("mag", daiList: new List<tDAI> { dai });

            List<tSDI> sdis = new List<tSDI> { sdi };

            // CreatePhase passes false for THD data objects, leaving out the angle.
            if (hasAng)
            {
                dai = Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("f", string.Format("{0}|{1}|{2}|{3}|{4}", lnAddr, dataIndex, doAddr, angAddr, "w6"));
                tSDI ang = Components.IEC61850.Util.SCLObjectManagerBase.CreateSDI("ang", daiList: new List<tDAI> { dai });
                sdis.Add(ang);
            }

            return Components.IEC61850.Util.SCLObjectManagerBase.CreateSDI(name, sdiList: sdis);
        }

        /// <summary>
        /// Builds a measured data object. For most names this is a single mag with t at attribute 1
        /// and q at 2; for example, Hz in an MMXU with data index 5 gives mag "13|5|2|0|w6", t
        /// "13|5|2|1" and q "13|5|2|2". Per-phase names delegate to CreatePhase, where time and
        /// quality use other offsets.
        /// </summary>
        private tDOI CreateDOI(string name, int doAddr, int lnAddr, int dataIndex)
        {
            int magAddr = 0;
            int timeAddr = 1;
            int qualityAddr = 2;

            tDOI doi;

            List<tSDI> sdis = new List<tSDI>();

            // Phase quantities get phsA, phsB, phsC and neut SDIs.
            switch (name)
            {
                case "A":
                case "PhV":
                case "W":
                case "VA":
                case "VAr":
                case "PF":
                    {
                        sdis.Add(CreatePhase(name, "phsA", lnAddr, doAddr, dataIndex));
                        sdis.Add(CreatePhase(name, "phsB", lnAddr, doAddr, dataIndex));
                        sdis.Add(CreatePhase(name, "phsC", lnAddr, doAddr, dataIndex));
                        sdis.Add(CreatePhase(name, "neut", lnAddr, doAddr, dataIndex));
                        doi = Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI(name, sdiList: sdis);
                    }
                    break;
                // Phase-to-phase voltage gets three SDIs with no neutral; phsAB takes
                // CreatePhase's base addresses.
                case "PPV":
                    {
                        sdis.Add(CreatePhase(name, "phsAB", lnAddr, doAddr, dataIndex));
                        sdis.Add(CreatePhase(name, "phsBC", lnAddr, doAddr, dataIndex));
                        sdis.Add(CreatePhase(name, "phsCA", lnAddr, doAddr, dataIndex));

                        doi = Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI(name, sdiList: sdis);
                    }

                    break;
                default:
                    {
                        // Every name not listed above, such as Hz, MinAPhs or Vol, ends up here.
                        tDAI magDai = Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("f", string.Format("{0}|{1}|{2}|{3}|{4}", lnAddr, dataIndex, doAddr, magAddr, "w6"));
                        tSDI magSdi = Components.IEC61850.Util.SCLObjectManagerBase.CreateSDI("mag", daiList: new List<tDAI> { magDai });

                        List<tDAI> dais = new List<tDAI>();
                        dais.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("t", String.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, timeAddr)));
                        dais.Add(Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("q", String.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, qualityAddr)));

                        doi = Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI(name, sdiList: new List<tSDI> { magSdi }, daiList: dais);
                        break;
                    }
            }

            return doi;
        }

        /// <summary>
        /// Writes a wiring setting as a single setVal DAI at attribute 0 with the "w6" suffix;
        /// LoadCircuits reads this same setVal back as the circuit's wiring.
        /// </summary>
        private tDOI CreateDOIWiring(string name, string value, int doAddr, int lnAddr, int dataIndex)
        {
            string setValAddr = string.Format("{0}|{1}|{2}|0|{3}", lnAddr, dataIndex, doAddr, "w6");

            tDAI dai = Components.IEC61850.Util.SCLObjectManagerBase.CreateDAI("setVal", setValAddr, null, value);

            return Components.IEC61850.Util.SCLObjectManagerBase.CreateDOI(name, daiList: new List<tDAI> { dai });
        }

        /// <summary>
        /// Returns the nominal value of the first linked input, or a default when none is linked.
        /// On an exception it logs and returns 0, the initial value.
        /// </summary>
        private decimal LoadNominalValue(string lnClass, InputsObject inputs)
        {
            decimal nominalValue = default(decimal);

            try
            {
                tLN node;

                // Preference runs A, then B, then C, then neutral; other phases are assumed to
                // share the same nominal value.
                if (inputs.PhaseA != null)
                {
                    node = inputs.PhaseA;
                }
                else if (inputs.PhaseB != null)
                {
                    node = inputs.PhaseB;
                }
                else if (inputs.PhaseC != null)
                {
                    node = inputs.PhaseC;
                }
                else
                {
                    node = inputs.Neutral;
                }

                if (node != null)
                {
                    // The wrapper is chosen by the node's own class, not by the lnClass argument.
                    // The argument only matters when no input is linked.
                    nominalValue = node.lnClass == "TCTR" ? new TCTRInput(node).NominalValue.ParameterValue.Value :
                                                            new TVTRInput(node).NominalValue.ParameterValue.Value;
                }
                else
                {
                    // Defaults are 1000 for current and 230000 for voltage; anything other than
                    // "TCTR" counts as voltage.
                    nominalValue = lnClass == "TCTR" ? 1000 : 230000;
                }

                return nominalValue;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error getting Nominal Value.", ex);
                // The default is 0 here, distinct from the 1000 and 230000 used when no input is
                // linked.
                return nominalValue;
            }
        }

        /// <summary>
        /// Writes the nominal value into an input node through its TCTRInput or TVTRInput wrapper.
        /// Failures are logged only, so SaveCircuits carries on with the next phase.
        /// </summary>
        private void SaveNominalValue(tLN logicalNode, decimal nominalValue)
        {
            try
            {
                SDIParameter nominalValueSDI;
                // Every class other than TCTR is wrapped as a voltage input.
                if (logicalNode.lnClass == "TCTR")
                {
                    nominalValueSDI = new TCTRInput(logicalNode).NominalValue;
                }
                else
                {
                    nominalValueSDI = new TVTRInput(logicalNode).NominalValue;
                }

                nominalValueSDI.ParameterValue = nominalValue;
                nominalValueSDI.Save();
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error saving Nominal Value in the {0} logical node.", logicalNode.lnClass + logicalNode.inst), ex);
            }
        }

        /// <summary>
        /// Same pattern as SaveNominalValue for the ratio parameter. The ratio comes from
        /// GetRatioValue and is computed after the nominal value is saved.
        /// </summary>
        private void SaveRatioValue(tLN logicalNode, decimal ratioValue)
        {
            try
            {
                SDIParameter ratioValueSDI;

                if (logicalNode.lnClass == "TCTR")
                {
                    ratioValueSDI = new TCTRInput(logicalNode).RatioValue;
                }
                else
                {
                    ratioValueSDI = new TVTRInput(logicalNode).RatioValue;
                }

                ratioValueSDI.ParameterValue = ratioValue;
                ratioValueSDI.Save();
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error saving Ratio Value in the {0} logical node.", logicalNode.lnClass + logicalNode.inst), ex);
            }
        }

        /// <summary>
        /// Maps a node to its measure type through Constants.MeasurementsTypeByClass, keyed on
        /// prefix plus class. A missing key or an empty PMU prefix throws, and the catch falls back
        /// to MHAI.
        /// </summary>
        private MeasurementsType GetMeasurementType(tLN node)
        {
            try
            {
                if (Components.IEC61850.Util.Constants.PMULogicalNodeTypes.Contains(node.lnType))
                {
                    // PMU nodes use only the first character of their prefix, so a PMU with prefix
                    // "X9" and class MMXU is looked up as "XMMXU".
                    return Constants.MeasurementsTypeByClass[node.prefix.Substring(0, 1) + node.lnClass];
                }

                // A null prefix concatenates as empty, giving just the class name as the key.
                return Constants.MeasurementsTypeByClass[node.prefix + node.lnClass];
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error getting measurement type of the {0}{1}{2} logical node.", node.prefix, node.lnClass, node.inst), ex);
                // The fallback type makes an unknown node look like an MHAI measure to the
                // callers.
                return MeasurementsType.MHAI;
            }
        }

        /// <summary>
        /// Lists, as prefix + class + instance, the MET MMXU nodes where no InRef DOI's first DAI
        /// sAddr contains the given "|n|" fragment, meaning no input is linked at that neutral
        /// address.
        /// </summary>
        private List<string> GetNoNeutralCircuitsNames(string inRefsAddr)
        {
            List<string> circuits = new List<string>();
            List<tLN> measureUnits = Components.IEC61850.Util.SCLObjectManagerBase.GetAllLN(metDevice, "MMXU");
            bool hasNeutral = false;

            foreach (tLN measureUnit in measureUnits)
            {
                foreach (tDOI doi in measureUnit.DOI.Where(p => p.name.StartsWith("InRef")).ToList())
                {
                    // Only the first DAI of each InRef is checked. For example, "13|0|13|0"
                    // contains "|13|", so that unit has a current neutral.
                    if (doi.DAI[0].sAddr.Contains(inRefsAddr))
                    {
                        hasNeutral = true;
                    }
                }
                // The flag is reset after each unit so one unit's neutral does not hide another
                // unit's lack of one.
                if (!hasNeutral)
                {
                    circuits.Add(measureUnit.prefix + measureUnit.lnClass + measureUnit.inst);
                }
                hasNeutral = false;
            }
            return circuits;
        }

        /// <summary>
        /// Builds the advanced settings object of a measure node: sequence names for MSQI, PMU
        /// settings for PMU node types, fault locator data for RFLO, and null for everything else
        /// or on error.
        /// </summary>
        private AbstractMeasureObject GetData(tLN node)
        {
            try
            {
                // The MSQI check comes first, so a PMU-typed MSQI node also gets sequence names
                // rather than PMU data.
                if (node.lnClass == "MSQI")
                {
                    return new SequenceNamesObject
                    {
                        PositiveSequenceCurrentName = GetSequenceName(node, "MSQI_VOL_TYPE", "SeqA", "c1"),
                        NegativeSequenceCurrentName = GetSequenceName(node, "MSQI_VOL_TYPE", "SeqA", "c2"),
                        ZeroSequenceCurrentName = GetSequenceName(node, "MSQI_VOL_TYPE", "SeqA", "c3"),
                        PositiveSequenceVoltageName = GetSequenceName(node, "MSQI_CUR_TYPE", "SeqV", "c1"),
                        NegativeSequenceVoltageName = GetSequenceName(node, "MSQI_CUR_TYPE", "SeqV", "c2"),
                        ZeroSequenceVoltageName = GetSequenceName(node, "MSQI_CUR_TYPE", "SeqV", "c3")
                    };
                }

                // PMULogicalNodeTypes decides PMU handling by lnType, whatever the class.
                if (Components.IEC61850.Util.Constants.PMULogicalNodeTypes.Contains(node.lnType))
                {
                    return PMU.GetPmuData(node);
                }

                if (node.lnClass == "RFLO")
                {
                    return ImpedanceFaultLocator.GetImpedanceFaultLocatorData(node);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error getting data of the {0}{1}{2} logical node.", node.prefix, node.lnClass, node.inst), ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the "d" description of one sequence component, or an empty string when the node
        /// has the excluded lnType or any level is missing. GetData excludes MSQI_VOL_TYPE for
        /// current names and MSQI_CUR_TYPE for voltage names, so a single-type node reports empty
        /// names for the side it lacks.
        /// </summary>
        private string GetSequenceName(tLN node, string lnType, string doName, string sdiName)
        {
            // The null checks make every missing level yield an empty string instead of throwing.
            if (node.lnType != lnType && node.DOI != null)
            {
                var doi = node.DOI.FirstOrDefault(p => p.name == doName);
                if (doi != null && doi.SDI != null)
                {
                    var sdi = doi.SDI.FirstOrDefault(p => p.name == sdiName);
                    if (sdi != null && sdi.DAI != null)
                    {
                        var dai = sdi.DAI.FirstOrDefault(p => p.name == "d");
                        if (dai != null && dai.Val.Length > 0)
                        {
                            return dai.Val[0].Value;
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Address 13 wrapped in bars, "|13|", so the search looks for the current neutral as a
        /// whole field between separators.
        /// </summary>
        public List<string> GetNoNeutralCurCircuitsNames()
        {
            string inRefsAddr = string.Format("|{0}|", currentNeutralInRefAddr);
            return GetNoNeutralCircuitsNames(inRefsAddr);
        }

        /// <summary>
        /// Uses "|17|", the voltage neutral address.
        /// </summary>
        public List<string> GetNoNeutralVolCircuitsNames()
        {
            string inRefsAddr = string.Format("|{0}|", voltageNeutralInRefAddr);
            return GetNoNeutralCircuitsNames(inRefsAddr);
        }

        // Loads PDF Settings.
        public List<PDFSection> LoadPDFSection()
        {
            // Builds the report sections. The bay arrangement section holds the nominal frequency,
            // then per circuit its description, its linked current and voltage inputs and a
            // measures table. A second, landscape section lists the analog channels. With no
            // circuits, one section says there are no settings.
            List<PDFSection> sections = new List<PDFSection>();
            PDFSection pdfSection = new PDFSection();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            PDFFields pdfFields = new PDFFields();

            try
            {
                // Reloads circuits from the configuration, which also resets EnabledPMUs and
                // LinkedInputs as a side effect.
                ObservableCollection<AnalogCircuitObject> circuits = LoadCircuits();
                pdfSection.Subtitle = ObjectResources.Bay_Arrangement;
                pdfSection.Fields = new List<PDFFields>();

                NominalFrequency nominalFrequency = new NominalFrequency();
                nominalFrequency.Load();
                dictionary.Add(ObjectResources.Nominal_Frequency, string.Format("{0} {1}", nominalFrequency.Value, "Hz"));

                string nominalValue = ObjectResources.Primary_Nominal_Value + " (L-L)";

                List<string> contents = new List<string>(); // Temporal list used to build a row of each table.
                List<string> rowFields = new List<string>(); // To add a row of a table

                // The frequency entry is only added to the report when at least one circuit
                // exists.
                if (circuits.Count > 0)
                {
                    //Creates a title field for the data of general parameters.
                    pdfFields.TitleFields = ObjectResources.Analog_Circuits;
                    pdfFields.TextFields = dictionary; // General Parameters data.
                    pdfSection.Fields.Add(pdfFields);

                    int i = 1;

                    foreach (AnalogCircuitObject circuit in circuits)
                    {
                        pdfFields = new PDFFields();
                        dictionary = new Dictionary<string, string>();

                        // Circuits are numbered from 1 in load order, not by their instance.
                        pdfFields.TitleFields = string.Format("{0} {1}", ObjectResources.Analog_Circuit, i);
                        pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle1;

                        dictionary.Add(ObjectResources.Description, circuit.Name);

                        // Only an enabled open delta is printed; otherwise the line is left out.
                        if (circuit.IsOpenDelta)
                        {
                            dictionary.Add(ObjectResources.Open_Delta, LanguageProperties.Enabled);
                        }

                        pdfFields.TextFields = dictionary;
                        pdfFields.StyleTextFields = PDFManager.Style_FC3;

                        pdfSection.Fields.Add(pdfFields);

                        // Input Configuration
                        if (circuit.CurrentInputs != null)
                        {
                            pdfFields = new PDFFields();
                            dictionary = new Dictionary<string, string>();

                            pdfFields.TitleFields = ObjectResources.Current;
                            pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle2;

                            tLN phaseA = circuit.CurrentInputs.PhaseA;
                            tLN phaseB = circuit.CurrentInputs.PhaseB;
                            tLN phaseC = circuit.CurrentInputs.PhaseC;
                            tLN neutral = circuit.CurrentInputs.Neutral;

                            if (phaseA != null)
                            {
                                dictionary.Add(GetContent("A", phaseA, false).Key, GetContent("A", phaseA, false).Value);
                            }

                            if (phaseB != null)
                            {
                                dictionary.Add(GetContent("B", phaseB, false).Key, GetContent("B", phaseB, false).Value);
                            }

                            if (phaseC != null)
                            {
                                dictionary.Add(GetContent("C", phaseC, false).Key, GetContent("C", phaseC, false).Value);
                            }

                            if (neutral != null)
                            {
                                dictionary.Add(GetContent(ObjectResources.Neutral, neutral, true).Key, GetContent(ObjectResources.Neutral, neutral, true).Value);
                            }

                            // LoadCircuits always creates both input sides, so the null checks
                            // above pass. This check is what skips a side with no linked phase,
                            // and the nominal value line is added only when some phase is listed.
                            if (dictionary.Count > 0)
                            {
                                dictionary.Add(nominalValue, String.Format("{0} {1}", circuit.CurrentInputs.NominalValue, LanguageProperties.A));
                                pdfFields.TextFields = dictionary;
                                pdfFields.StyleTextFields = PDFManager.Style_FC4;

                                pdfSection.Fields.Add(pdfFields);
                            }
                        }

                        if (circuit.VoltageInputs != null)
                        {
                            pdfFields = new PDFFields();
                            dictionary = new Dictionary<string, string>();

                            pdfFields.TitleFields = ObjectResources.Voltage;
                            pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle2;

                            tLN phaseA = circuit.VoltageInputs.PhaseA;
                            tLN phaseB = circuit.VoltageInputs.PhaseB;
                            tLN phaseC = circuit.VoltageInputs.PhaseC;
                            tLN neutral = circuit.VoltageInputs.Neutral;

                            if (phaseA != null)
                            {
                                dictionary.Add(GetContent("A", phaseA).Key, GetContent("A", phaseA).Value);
                            }

                            if (phaseB != null)
                            {
                                dictionary.Add(GetContent("B", phaseB).Key, GetContent("B", phaseB).Value);
                            }

                            if (phaseC != null)
                            {
                                dictionary.Add(GetContent("C", phaseC).Key, GetContent("C", phaseC).Value);
                            }

                            if (neutral != null)
                            {
                                dictionary.Add(GetContent(ObjectResources.Neutral, neutral, true).Key, GetContent(ObjectResources.Neutral, neutral, true).Value);
                            }

                            if (dictionary.Count > 0)
                            {
                                dictionary.Add(nominalValue, String.Format("{0} {1}", circuit.VoltageInputs.NominalValue, LanguageProperties.V));
                                pdfFields.TextFields = dictionary;
                                pdfFields.StyleTextFields = PDFManager.Style_FC4;

                                pdfSection.Fields.Add(pdfFields);
                            }
                        }

                        // Measures.
                        if (circuit.Measures.Count > 0)
                        {
                            // Measures are shown as a two-column table with column widths 4 and 8,
                            // naming each measure and its advanced settings.
                            pdfFields = new PDFFields
                            {
                                ValueFields = new List<string>(),
                                IsTable = true
                            };

                            rowFields = new List<string>();
                            pdfFields.Rows = new List<List<string>>();
                            pdfFields.LeftIndentTable = "2cm";
                            pdfFields.SizeColumn = new List<int> { 4, 8 };
                            pdfFields.HeaderFields = new List<string>
                            {
                                ObjectResources.Measurements,
                                ObjectResources.Advanced_Settings
                            };

                            foreach (MeasureObject measure in circuit.Measures)
                            {
                                string composedName = measure.Prefix + measure.LnClass + measure.Instance;

                                // Each row is a fresh list, so rows do not share storage once
                                // added.
                                rowFields.AddRange(new List<string> { composedName, GetAdvancedSettings(measure) });

                                pdfFields.Rows.Add(rowFields);
                                rowFields = new List<string>();
                            }
                            pdfSection.Fields.Add(pdfFields);
                        }

                        i++;
                    }
                    // The bay section is added before the channel section, so it comes first in
                    // the report.
                    sections.Add(pdfSection);

                    // Analog Channels
                    AnalogChannels analogChannels = new AnalogChannels();
                    // Channels are built from the circuits just loaded, so both sections describe
                    // the same state.
                    analogChannels.Load(circuits);
                    List<AnalogChannelObject> channels = analogChannels.Channels;
                    contents = new List<string>(); // Temporal lists used to build a row of each table.
                    rowFields = new List<string>(); // To add a row of a table

                    if (channels.Count > 0)
                    {
                        pdfSection = new PDFSection();
                        pdfFields = new PDFFields();
                        dictionary = new Dictionary<string, string>();

                        pdfSection.Fields = new List<PDFFields>();
                        contents.AddRange(new List<string>
                        {
                            LanguageProperties.Input,
                            ObjectResources.Name,
                            nominalValue,
                            ObjectResources.Secondary_Value + " (L-L)",
                            ObjectResources.Ratio,
                            ObjectResources.Compensation
                        });

                        pdfFields.Rows = new List<List<string>>();
                        foreach (AnalogChannelObject channel in channels)
                        {
                            string input = String.Format("{0} {1} ", channel.Input, channel.Inst);
                            // Rows are keyed by their first cell, "input inst ". A channel whose
                            // input repeats one already listed is skipped, so the first occurrence
                            // wins.
                            int isRepeat = pdfFields.Rows.Where(o => o.First() == input).Count();

                            if (isRepeat == 0)
                            {
                                rowFields.AddRange(new List<string>
                                                   {
                                                    input,
                                                    channel.Name ?? string.Empty,
                                                    String.Format("{0} {1}", channel.NominalValue.ParameterValueFormatted, channel.NominalValue.ParameterUnit),
                                                    String.Format("{0} {1}", channel.SecondaryValue.ParameterValueFormatted, channel.SecondaryValue.ParameterUnit),
                                                    String.Format("{0:0.0#}", channel.Ratio.ParameterValueFormatted),
                                                    String.Format("{0:0.0#}", channel.Compensation.ParameterValueFormatted) + " %"
                                                   });
                                pdfFields.Rows.Add(rowFields);
                                rowFields = new List<string>();
                            }
                        }
                        pdfFields.HeaderFields = contents;
                        pdfFields.TextFields = dictionary;
                        pdfFields.IsTable = true;
                        pdfFields.TitleFields = ObjectResources.Analog_Channels;

                        // The channel table has six columns, so its section is laid out
                        // horizontally.
                        pdfSection.IsHorizontal = true;
                        pdfSection.Fields.Add(pdfFields);
                        sections.Add(pdfSection);
                    }
                }
                else
                {
                    // With no circuits the section holds only the no-settings text and no channel
                    // section is built.
                    pdfSection.Field = ObjectResources.No_settings;
                    sections.Add(pdfSection);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading the Bay Arrangement's section to the configuration report.", ex);
            }

            return sections;
        }

        /// <summary>
        /// Formats the advanced settings column of the measures table. Types other than MSQI, PMU
        /// and RFLO, and PMU measures of class MSQI, give an empty string.
        /// </summary>
        private string GetAdvancedSettings(MeasureObject obj)
        {
            string advancedSettings = string.Empty;

            // Each case casts Data to the type that GetData built for that measure; a different
            // object throws InvalidCastException.
            switch (obj.Type)
            {
                case MeasurementsType.MSQI:
                    advancedSettings = GetSequenceNames((SequenceNamesObject)obj.Data);
                    break;
                case MeasurementsType.PMU_MMXU:
                case MeasurementsType.PMU_MMXN:
                    if (obj.LnClass != "MSQI")
                    {
                        PMUObject pmu = (PMUObject)obj.Data;
                        advancedSettings = string.Format("{0}:\n{1}", ObjectResources.Frequency_and_ROCOF_Reference, pmu.FrequenceReference);
                    }
                    break;
                case MeasurementsType.RFLO:
                    advancedSettings = GetImpedanceFaultLocatorSettings((ImpedanceFaultLocatorObject)obj.Data);
                    break;
            }

            return advancedSettings;
        }

        /// <summary>
        /// Five lines of line length and zero- and positive-sequence resistance and reactance, each
        /// with its unit; a null source gives an empty string.
        /// </summary>
        private string GetImpedanceFaultLocatorSettings(ImpedanceFaultLocatorObject source)
        {
            if (source != null)
            {
                return string.Format("{0}\n{1}\n{2}\n{3}\n{4}", string.Format("{0}: {1} {2}", ObjectResources.Length, source.Length, ObjectResources.km),
                                                                string.Format("{0}: {1} {2}", ObjectResources.R0, source.R0, ObjectResources.ohm),
                                                                 string.Format("{0}: {1} {2}", ObjectResources.X0, source.X0, ObjectResources.ohm),
                                                                 string.Format("{0}: {1} {2}", ObjectResources.R1, source.R1, ObjectResources.ohm),
                                                                 string.Format("{0}: {1} {2}", ObjectResources.X1, source.X1, ObjectResources.ohm));
            }

            return string.Empty;
        }

        /// <summary>
        /// Six lines of sequence names, with null names replaced by the same defaults the MSQI
        /// builder uses, so the report shows what would be written.
        /// </summary>
        private string GetSequenceNames(SequenceNamesObject source)
        {
            if (source != null)
            {
                SequenceNamesObject seqNames = new SequenceNamesObject
                {
                    PositiveSequenceCurrentName = source.PositiveSequenceCurrentName ?? "IS+",
                    NegativeSequenceCurrentName = source.NegativeSequenceCurrentName ?? "IS-",
                    ZeroSequenceCurrentName = source.ZeroSequenceCurrentName ?? "IS0",
                    PositiveSequenceVoltageName = source.PositiveSequenceVoltageName ?? "VS+",
                    NegativeSequenceVoltageName = source.NegativeSequenceVoltageName ?? "VS-",
                    ZeroSequenceVoltageName = source.ZeroSequenceVoltageName ?? "VS0"
                };

                return string.Format("{0}\n{1}\n{2}\n{3}\n{4}\n{5}", string.Format("{0}: {1}", ObjectResources.Positive_Sequence_Current, seqNames.PositiveSequenceCurrentName),
                                                                     string.Format("{0}: {1}", ObjectResources.Negative_Sequence_Current, seqNames.NegativeSequenceCurrentName),
                                                                     string.Format("{0}: {1}", ObjectResources.Zero_Sequence_Current, seqNames.ZeroSequenceCurrentName),
                                                                     string.Format("{0}: {1}", ObjectResources.Positive_Sequence_Voltage, seqNames.PositiveSequenceVoltageName),
                                                                     string.Format("{0}: {1}", ObjectResources.Negative_Sequence_Voltage, seqNames.NegativeSequenceVoltageName),
                                                                     string.Format("{0}: {1}", ObjectResources.Zero_Sequence_Voltage, seqNames.ZeroSequenceVoltageName));
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Builds one report line. The key is "Phase X " with a trailing space, or the neutral
        /// label unchanged. The value is prefix, underscore, class and instance, so TCTR instance 1
        /// with no prefix shows as "_TCTR1 ".
        /// </summary>
        private KeyValuePair<string, string> GetContent(string phase, tLN logicalNode, bool isNeutral = false)
        {
            string key = isNeutral ? phase : String.Format("{0} {1} ", ObjectResources.Phase, phase);
            string value = String.Format("{0}_{1}{2} ", logicalNode.prefix, logicalNode.lnClass, logicalNode.inst);

            return new KeyValuePair<string, string>(key, value);
        }
        #endregion

    }
}
