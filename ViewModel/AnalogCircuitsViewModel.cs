/*
 * Loads the analog circuits of the active configuration into an editable list, keeps the phase
 * dropdowns, synthesized-channel counts and free instance pools consistent while the user edits,
 * and writes everything back when OK is confirmed. Load must run first: it builds the working
 * Circuits, a snapshot in originalCircuits that shares the input tLN objects, and dictionaries
 * holding each input node's values as loaded. Removals and recorder unlinks are only queued during
 * editing. OkClick then validates, clears every synthesized channel and rebuilds them in circuit
 * order before saving. CancelClick writes the recorded node values back and returns to the
 * snapshot.
 */
using Commands;
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Components.Base.ViewModel;
using Services;
using DR60Configurator.Extra;
using Langs = DR60Configurator.Util.Properties.Resources;
using ComponentLangs = Components.LanguageResources.Properties.Resources;
using DR60Configurator.Model;
using NLog;
using DR60Configurator.Objects;
using Components.IEC61850.Util;
using DR60Configurator.Util;
using Utility = DR60Configurator.Extra.Utility;

namespace DR60Configurator.ViewModel
{
    public class AnalogCircuitsViewModel : ControlViewModelBase
    {
        private static Logger logger = LogManager.GetLogger("ViewModel.AnalogCircuitsViewModel");
        /// <summary>
        /// Circuits deleted during this edit. Their references are removed from the configuration
        /// only in OkClick, so cancelling leaves those references in place.
        /// </summary>
        private List<AnalogCircuitObject> circuitsToRemove = new List<AnalogCircuitObject>();
        /// <summary>
        /// Measurement source keys (prefix + class + instance) whose recorder links the user agreed
        /// to drop. OkClick unlinks them from the disturbance, continuous and trend recorders only
        /// after validation has passed.
        /// </summary>
        private List<string> measurementSourcesToRemove = new List<string>();
        /// <summary>
        /// Free instance numbers for each circuit class. Load fills them with 1 to 32 minus the
        /// numbers in use, and freed numbers are inserted at the front, so the next new or
        /// reclassed circuit reuses the most recently freed number first.
        /// </summary>
        private List<int> availableMMXNInstances = new List<int>();
        private List<int> availableMMXUInstances = new List<int>();
        /// <summary>
        /// Free slots for synthesized channels, set to eight values by GetAvailableAddresses in
        /// Load. SaveSynthesizedChannel takes them from the front and removes each one it uses.
        /// </summary>
        private List<int> availableAddressesToSynth = new List<int>();
        /// <summary>
        /// Values of each input node as loaded, keyed by prefix + lnClass + inst.
        /// ValidateRatioValue reads the ratio and secondary entries, and ResetOriginalValues writes
        /// all four kinds back on cancel.
        /// </summary>
        private Dictionary<string, string> originalNamplt = new Dictionary<string, string>();
        private Dictionary<string, string> originalRatio = new Dictionary<string, string>();
        private Dictionary<string, string> originalSecondaryValue = new Dictionary<string, string>();
        private Dictionary<string, string> originalCor = new Dictionary<string, string>();

        private ICommand newCircuitCommand;
        private ICommand removeCircuitCommand;

        private AnalogCircuits analogCircuits;
        /// <summary>
        /// Snapshot taken in Load. Its InputsObject instances are new, but the phase fields point
        /// to the same tLN objects the configuration holds, and measures and nominal values are not
        /// copied.
        /// </summary>
        private ObservableCollection<AnalogCircuitObject> originalCircuits = new ObservableCollection<AnalogCircuitObject>();

        private NominalFrequency nominalFrequency;
        private Dictionary<string, string> currentInputs;
        private Dictionary<string, string> voltageInputs;
        /// <summary>
        /// Counts of input groups holding a synthesized phase (current and voltage) and of
        /// open-delta circuits. AvailableInputsToSynthesize and AvailableCircuitsToOpenDelta are
        /// derived from these counts.
        /// </summary>
        private int numOfSynthCurrent, numOfSynthVoltage, numOfOpenDelta;
        private int maxNumberOfOpenDelta;
        private tLDevice metDevice;
        private bool alertVisible;
        private bool isAdvancedButtonEnabled;

        /// <summary>
        /// Fault-locator instance numbers not used by any circuit's measures.
        /// UpdateAvailableRFLOInstances rebuilds it from scratch, and AddRFLOInstance returns
        /// numbers when a circuit changes class.
        /// </summary>
        public List<int> AvailableRFLOInstances = new List<int>();

        public string NominalFrequencyLabel { get { return Langs.Nominal_Frequency; } }
        public string AnalogCircuitsLabel { get { return Langs.Analog_Circuits; } }
        public string AvailableInputsToSynthesizeLabel { get { return $"{Langs.Available_Inputs_To_Synthesize}:"; } }
        public string AvailableCircuitsToOpenDeltaLabel { get { return $"{Langs.Available_Circuits_To_Open_Delta}:"; } }
        public string DescriptionLabel { get { return Langs.Description; } }
        public string MeasurementsLabel { get { return Langs.Measurements; } }
        public string ILabel { get { return ComponentLangs.I; } }
        public string VLabel { get { return ComponentLangs.V; } }
        public string CurrentUnitLabel { get { return ComponentLangs.A; } }
        public string VoltageUnitLabel { get { return ComponentLangs.V; } }
        public string NominalFrequencyUnit { get { return ComponentLangs.Hz; } }
        public string PhaseALabel { get { return $"{Langs.Phase} {ComponentLangs.A}"; } }
        public string PhaseBLabel { get { return $"{Langs.Phase} {ComponentLangs.B}"; } }
        public string PhaseCLabel { get { return $"{Langs.Phase} {ComponentLangs.C}"; } }
        public string NeutralLabel { get { return Langs.Neutral; } }
        public string NominalValueLabel { get { return Langs.Primary_Nominal_Value + " (L-L)"; } }
        public string AdvancedLabel { get { return $"{Langs.Advanced}..."; } }
        public string MessageLabel { get { return $"{Langs.Some_ratios_of_the_voltage_channels_do_not_match_relation_between_the_primary_and_secondary_values}\n{Langs.Please_double_check_the_ratios_and_nominal_values}"; } }
        public string OpenDeltaLabel { get { return Langs.Open_Delta_Abbreviation; } }
        public Dictionary<decimal, string> NominalFrequencyItemSource { get { return DR60Configurator.Util.Constants.NominalFrequency; } }
        public decimal CurrentNominalMinimumValue { get { return TCTRInput.NominalValueMinimumValue(); } }
        public decimal CurrentNominalMaximumValue { get { return TCTRInput.NominalValueMaximumValue(); } }
        public decimal VoltageNominalMinimumValue { get { return TVTRInput.NominalValueMinimumValue(); } }
        public decimal VoltageNominalMaximumValue { get { return TVTRInput.NominalValueMaximumValue(); } }
        public string OpenDeltaToolTip { get { return AvailableCircuitsToOpenDelta > 0 ? Langs.Open_Delta : Langs.Max_number_of_open_delta_circuits_has_been_exceeded; } }
        /// <summary>
        /// Both commands are created on first access and then reused.
        /// </summary>
        public ICommand NewCircuitCommand { get { return newCircuitCommand ?? (newCircuitCommand = new RelayCommand(param => NewCircuitClick())); } }
        public ICommand RemoveCircuitCommand { get { return removeCircuitCommand ?? (removeCircuitCommand = new RelayCommand(param => RemoveCircuitClick(param))); } }

        public decimal NominalFrequencyValue
        {
            // Falls back to 60 until LoadNominalFrequency has created the model.
            get { return nominalFrequency != null ? nominalFrequency.Value : 60; }
            set
            {
                if (value != nominalFrequency.Value)
                {
                    var oldValue = nominalFrequency.Value;
                    // The new value is stored before UpdatePMUFrequency runs, because that method
                    // reads NominalFrequencyValue for the new prefixes and uses oldValue only to
                    // find the text to replace.
                    nominalFrequency.Value = value;
                    UpdatePMUFrequency(oldValue);
                    RaiseDataUpdated();
                }
            }
        }
        public ObservableCollection<AnalogCircuitObject> Circuits { get; private set; }

        public int AvailableInputsToSynthesize
        {
            // Free slots minus the groups already holding a synthesized phase. For example, with 8
            // slots, two current groups and one voltage group using Synth, the result is 8 - (1 +
            // 2) = 5.
            get { return availableAddressesToSynth.Count - (numOfSynthVoltage + numOfSynthCurrent); }
        }

        public int AvailableCircuitsToOpenDelta
        {
            // Open-delta capacity left. For example, a limit of 2 with one open-delta circuit
            // gives 1, and OpenDeltaToolTip switches to the exceeded text at 0.
            get { return maxNumberOfOpenDelta - numOfOpenDelta; }
        }

        public bool ExistsCircuits
        {
            get { return Circuits.Count > 0; }
        }

        public int WidthOpenDelta
        {
            get { return OpenDeltaVisible ? 35 : 5; }
        }

        public bool AlertVisible
        {
            get { return alertVisible; }
            set
            {
                alertVisible = value;
                RaisePropertyChanged("AlertVisible");
            }
        }

        public bool OpenDeltaVisible
        {
            // Open-delta options apply only to configurations above version 2.1.
            get { return Parameters.ActiveConfiguration.ConfigVersion > 2.1m; }
        }

        public bool IsAdvancedButtonEnabled
        {
            get { return isAdvancedButtonEnabled; }
            set
            {
                isAdvancedButtonEnabled = value;
                RaisePropertyChanged("IsAdvancedButtonEnabled");
            }
        }

        public AnalogCircuitsViewModel()
        {
            Circuits = new ObservableCollection<AnalogCircuitObject>();
        }

        /// <summary>
        /// Resets all edit state and rebuilds it from the active configuration and driver. The
        /// snapshot and original values are taken before inputs are translated, so they hold the
        /// real nodes, and the counters and pools are filled before the dropdown lists are
        /// computed.
        /// </summary>
        public void Load()
        {
            RaisePropertyChanged("OpenDeltaVisible");
            AlertVisible = false;

            numOfSynthCurrent = 0;
            numOfSynthVoltage = 0;
            numOfOpenDelta = 0;
            // Integer division: 16 analog inputs allow 2 open-delta circuits, and 12 inputs allow
            // 1.
            maxNumberOfOpenDelta = Parameters.ActiveDriver.Hardware.AnalogInputs / 8;
            metDevice = Parameters.ActiveConfiguration.GetLDevice("MET");

            measurementSourcesToRemove = new List<string>();
            circuitsToRemove = new List<AnalogCircuitObject>();

            analogCircuits = new AnalogCircuits();
            // Circuits becomes a new collection here, which is why RaisePropertiesChanged
            // re-notifies "Circuits" at the end of Load.
            Circuits = analogCircuits.LoadCircuits();

            originalNamplt = new Dictionary<string, string>();
            originalRatio = new Dictionary<string, string>();
            originalSecondaryValue = new Dictionary<string, string>();
            originalCor = new Dictionary<string, string>();
            // The copy is made before the loop below swaps synthesized nodes for "Synth"
            // placeholders, so the snapshot still refers to the real synthesized tLN objects.
            originalCircuits = new ObservableCollection<AnalogCircuitObject>(Circuits.Select(o => new AnalogCircuitObject
            {
                Instance = o.Instance,
                LnClass = o.LnClass,
                Name = o.Name,
                Prefix = o.Prefix,
                Type = o.Type,
                CurrentInputs = new InputsObject()
                {
                    Enabled = o.CurrentInputs.Enabled,
                    WiringType = o.CurrentInputs.WiringType,
                    PhaseA = o.CurrentInputs.PhaseA,
                    PhaseB = o.CurrentInputs.PhaseB,
                    PhaseC = o.CurrentInputs.PhaseC,
                    Neutral = o.CurrentInputs.Neutral,
                },
                VoltageInputs = new InputsObject()
                {
                    Enabled = o.VoltageInputs.Enabled,
                    WiringType = o.VoltageInputs.WiringType,
                    PhaseA = o.VoltageInputs.PhaseA,
                    PhaseB = o.VoltageInputs.PhaseB,
                    PhaseC = o.VoltageInputs.PhaseC,
                    Neutral = o.VoltageInputs.Neutral,
                }
            }));

            // Reads through the snapshot, so the original dictionaries also receive the values of
            // nodes that are shown as Synth placeholders later.
            SaveOriginalCircuits();
            currentInputs = GetItems("TCTR");
            voltageInputs = GetItems("TVTR");

            // Instances 1 to 32 start free for each class, and each loaded circuit claims its own
            // number below.
            availableMMXNInstances = Enumerable.Range(1, 32).ToList();
            availableMMXUInstances = Enumerable.Range(1, 32).ToList();
            foreach (var item in Circuits)
            {
                if (item.LnClass == "MMXN")
                {
                    availableMMXNInstances.Remove(item.Instance);
                }
                else
                {
                    // Any class other than MMXN claims its number from the MMXU pool.
                    availableMMXUInstances.Remove(item.Instance);
                }

                if (item.CurrentInputs != null)
                {
                    // Each real input node flagged as synthesized is replaced by a bare "Synth"
                    // placeholder, and the group's nominal value is enabled when any phase is
                    // selected.
                    item.CurrentInputs.PhaseA = LoadInput(item.CurrentInputs.PhaseA);
                    item.CurrentInputs.PhaseB = LoadInput(item.CurrentInputs.PhaseB);
                    item.CurrentInputs.PhaseC = LoadInput(item.CurrentInputs.PhaseC);
                    item.CurrentInputs.Neutral = LoadInput(item.CurrentInputs.Neutral);
                    item.CurrentInputs.Enabled = NominalValueIsEnabled(item.CurrentInputs);
                }

                if (item.VoltageInputs != null)
                {
                    item.VoltageInputs.PhaseA = LoadInput(item.VoltageInputs.PhaseA);
                    item.VoltageInputs.PhaseB = LoadInput(item.VoltageInputs.PhaseB);
                    item.VoltageInputs.PhaseC = LoadInput(item.VoltageInputs.PhaseC);
                    item.VoltageInputs.Neutral = LoadInput(item.VoltageInputs.Neutral);
                    item.VoltageInputs.Enabled = NominalValueIsEnabled(item.VoltageInputs);
                    // Loaded open-delta circuits count against the limit derived from the hardware
                    // input count.
                    if (item.IsOpenDelta)
                    {
                        numOfOpenDelta++;
                    }
                }
                LoadMeasuresData(item);
            }

            LoadNominalFrequency();
            // The slot list must be set before the item-source updates, because those read
            // AvailableInputsToSynthesize to decide whether to offer Synth.
            availableAddressesToSynth = GetAvailableAddresses();
            UpdateCurrentInputsItemsSource();
            UpdateVoltageInputsItemsSource();
            UpdateAvailableRFLOInstances();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Re-notifies the bound properties after Load has replaced the circuit list and recomputed
        /// its counters.
        /// </summary>
        public void RaisePropertiesChanged()
        {
            RaisePropertyChanged("Circuits");
            RaisePropertyChanged("AvailableInputsToSynthesize");
            RaisePropertyChanged("AvailableCircuitsToOpenDelta");
            RaisePropertyChanged("NominalFrequencyValue");
            RaisePropertyChanged("ExistsCircuits");
            RaisePropertyChanged("OpenDeltaEnabled");
            RaisePropertyChanged("IsAdvancedButtonEnabled");
        }

        /// <summary>
        /// Expects the circuit's IsOpenDelta flag to already hold its new state. It adjusts the
        /// open-delta count to match, then recomputes the voltage lists, which hide the Synth
        /// option for open-delta circuits.
        /// </summary>
        public void UpdateOpenDelta(object dataContext)
        {
            var selectedItem = (AnalogCircuitObject)dataContext;
            if (selectedItem.IsOpenDelta)
            {
                // Turning open delta on clears any Synth placeholder from the voltage phases,
                // since that option is no longer offered for this circuit.
                selectedItem.VoltageInputs.PhaseA = RemoveSelectedSynthesized(selectedItem.VoltageInputs.PhaseA);
                selectedItem.VoltageInputs.PhaseB = RemoveSelectedSynthesized(selectedItem.VoltageInputs.PhaseB);
                selectedItem.VoltageInputs.PhaseC = RemoveSelectedSynthesized(selectedItem.VoltageInputs.PhaseC);
                selectedItem.VoltageInputs.Neutral = RemoveSelectedSynthesized(selectedItem.VoltageInputs.Neutral);
                numOfOpenDelta++;
            }
            else
            {
                numOfOpenDelta--;
            }

            RaisePropertyChanged("AvailableCircuitsToOpenDelta");
            RaisePropertyChanged("OpenDeltaEnabled");
            UpdateVoltageInputsItemsSource();
        }

        public void CurrentInputsSelectionChanged(object dataContext)
        {
            var selectedItem = (AnalogCircuitObject)dataContext;
            // The nominal-value field is enabled as soon as any phase of the group has an input.
            // The lists are then rebuilt because the synthesized count may have changed.
            selectedItem.CurrentInputs.Enabled = NominalValueIsEnabled(selectedItem.CurrentInputs);
            UpdateCurrentInputsItemsSource();
        }

        public void VoltageInputsSelectionChanged(object dataContext)
        {
            var selectedItem = (AnalogCircuitObject)dataContext;
            selectedItem.VoltageInputs.Enabled = NominalValueIsEnabled(selectedItem.VoltageInputs);
            UpdateVoltageInputsItemsSource();
        }

        public void CurrentNominalValueSelectionChanged(object dataContext, bool isValid)
        {
            var selectedItem = (AnalogCircuitObject)dataContext;
            // Stored for ValidateCircuits, which rejects an enabled group whose nominal value was
            // reported invalid.
            selectedItem.CurrentInputs.IsNominalValueValid = isValid;
        }

        public void VoltageNominalValueSelectionChanged(object dataContext, bool isValid)
        {
            var selectedItem = (AnalogCircuitObject)dataContext;
            selectedItem.VoltageInputs.IsNominalValueValid = isValid;
        }

        /// <summary>
        /// Returns false and removes nothing when the list is empty or the user declines any
        /// question. Otherwise the circuits leave the list at once, while their configuration
        /// references wait for OkClick.
        /// </summary>
        public bool RemoveCircuits(System.Collections.IList items)
        {
            if (items.Count == 0)
            {
                return false;
            }

            List<AnalogCircuitObject> itemsSelected = items.Cast<AnalogCircuitObject>().ToList();
            List<AnalogCircuitObject> circuitsToBeRemoved = new List<AnalogCircuitObject>();

            bool canRemove = true;
            // Each warning is asked at most once per call. After the user accepts one, later
            // circuits with the same kind of link are taken without asking again.
            bool askedThresholdsQuestion = false, askedRecorderQuestion = false, askedDatasetQuestion = false;
            string question = string.Empty;

            tLDevice LD = Parameters.ActiveConfiguration.GetLDevice("BSE");
            foreach (AnalogCircuitObject circuitObject in itemsSelected)
            {
                canRemove = true;
                // Linked thresholds are looked up by the circuit's class and instance. The
                // question text changes when any of those thresholds carries comments.
                List<tLN> RADRList = DR60Configurator.Model.Thresholds.GetRADRListAssociated(circuitObject.LnClass, circuitObject.Instance.ToString());
                if (RADRList.Count > 0 && !askedThresholdsQuestion)
                {
                    question = $"{Langs.All_linked_thresholds_to_selected_circuits_will_be_removed}\n{Langs.Would_you_like_to_continue}";
                    if (Thresholds.HasComments(RADRList))
                    {
                        question = $"{Langs.All_linked_thresholds_to_selected_circuits_will_be_removed} {Langs.There_are_thresholds_that_are_being_used_in_a_logic}\n{Langs.Would_you_like_to_continue}";
                    }

                    canRemove = GetService<IMessageBoxService>().ShowQuestionMessage(question, false) == MessageBoxResult.Yes;
                    askedThresholdsQuestion = true;
                }

                List<MeasureObject> measures = analogCircuits.GetAttachedMeasuresOnCircuit(circuitObject.LnClass, circuitObject.Instance.ToString());
                List<tDataSet> dataSets = new List<tDataSet>();
                if (LD.LN0.DataSet != null)
                {
                    // Data sets in the BSE device's LN0 are selected when any FCDA matches the
                    // class and instance of a measure attached to this circuit.
                    dataSets = LD.LN0.DataSet.Where(o => o.FCDA.Any(p => measures.Any(q => q.LnClass == p.lnClass && q.Instance == p.lnInst))).ToList();
                }

                if (canRemove && dataSets.Count > 0 && !askedDatasetQuestion)
                {
                    question = $"{Langs.There_is_circuit_being_used_in_a_dataset} {Langs.Continuing_this_action_datasets_and_control_blocks_linked_will_be_removed}\n{Langs.Would_you_like_to_continue}";
                    canRemove = GetService<IMessageBoxService>().ShowQuestionMessage(question, false) == MessageBoxResult.Yes;
                    askedDatasetQuestion = true;
                }

                string recorder = string.Empty;
                // The recorder check runs only while removal is still accepted.
                // CircuitIsLinkedToRecorder also fills recorder with the name of the recorder
                // where the link was found.
                if (canRemove && CircuitIsLinkedToRecorder(circuitObject, ref recorder) && !askedRecorderQuestion)
                {
                    // The recorder name is format argument {0}, and the appended "\n{1} {2}"
                    // places the two follow-up texts after a line break.
                    question = string.Format(Langs.There_is_circuit_linked_to_the + "\n{1} {2}", recorder, Langs.Continuing_this_action_the_reference_will_be_removed_from_recorder, Langs.Would_you_like_to_continue);
                    canRemove = GetService<IMessageBoxService>().ShowQuestionMessage(question, false) == MessageBoxResult.Yes;
                    askedRecorderQuestion = true;
                }

                if (canRemove)
                {
                    circuitsToBeRemoved.Add(circuitObject);
                }
                else
                {
                    // Declining any question aborts the whole call. Nothing has been changed yet,
                    // so no selected circuit is removed, including those already accepted.
                    return false;
                }
            }

            // The generic confirmation is shown only when none of the specific warnings appeared.
            if (!askedThresholdsQuestion && !askedRecorderQuestion && !askedDatasetQuestion)
            {
                if (GetService<IMessageBoxService>().ShowQuestionMessage(Langs.Would_you_like_to_delete_selected_items, false) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            foreach (var item in circuitsToBeRemoved)
            {
                if (item.IsOpenDelta)
                {
                    // Open-delta capacity is given back before the circuits leave the list.
                    numOfOpenDelta--;
                }
            }

            // Pending removals from earlier calls are merged, and Distinct avoids doing the same
            // circuit twice. The loop below runs only for the circuits removed in this call.
            circuitsToRemove = circuitsToRemove.Concat(circuitsToBeRemoved).ToList().Distinct().ToList();
            foreach (var item in circuitsToBeRemoved)
            {
                // Freed numbers go to the front of their pool, so a new circuit created next
                // reuses them. The Contains check keeps a number from appearing twice.
                if (item.LnClass == "MMXN" && !availableMMXNInstances.Contains(item.Instance))
                {
                    availableMMXNInstances.Insert(0, item.Instance);
                }
                else if (item.LnClass == "MMXU" && !availableMMXUInstances.Contains(item.Instance))
                {
                    availableMMXUInstances.Insert(0, item.Instance);
                }

                // The circuit's PMU names are dropped from the shared enabled list before the
                // circuit itself is removed.
                UpdateNumberOfEnabledPMUs(item.Measures);
                Circuits.Remove(item);
            }

            // Dropdowns, synthesized counts and fault-locator instances are recomputed because the
            // removed circuits may have held Synth phases or fault-locator numbers.
            UpdateCurrentInputsItemsSource();
            UpdateVoltageInputsItemsSource();
            UpdateAvailableRFLOInstances();
            RaisePropertyChanged("ExistsCircuits");
            RaisePropertyChanged("AvailableCircuitsToOpenDelta");
            RaisePropertyChanged("OpenDeltaEnabled");
            return true;
        }

        /// <summary>
        /// Moves a circuit between MMXN and MMXU when ValidateMMXN no longer agrees with its class.
        /// It then recomputes its type and, when the type changed, fixes sequence names and PMU
        /// reference frequencies.
        /// </summary>
        public void VerifyCircuitType(object selectedCircuit)
        {
            AnalogCircuitObject circuit = (AnalogCircuitObject)selectedCircuit;
            int selectedCurrentNumber = SelectedInputsNumber(circuit.CurrentInputs);
            int selectedVoltageNumber = SelectedInputsNumber(circuit.VoltageInputs);

            bool canBeMMXN = ValidateMMXN(circuit, selectedCurrentNumber, selectedVoltageNumber);

            if (circuit.LnClass == "MMXN" && !canBeMMXN)
            {
                // Changing class renames the instance, returns the old fault-locator numbers to
                // the pool, drops the old PMU names and replaces all measures with fresh
                // three-phase defaults. Any edits to the previous measures are lost.
                RenameCircuit(circuit, "MMXU");
                AddRFLOInstance(circuit);
                UpdateNumberOfEnabledPMUs(circuit.Measures);
                circuit.Measures = Components.IEC61850.Util.Constants.ThreePhaseLogicalNodes.Select(o => CreateNewMeasure(o, circuit.Instance, circuit.Prefix)).ToList();
            }
            else if (circuit.LnClass == "MMXU" & canBeMMXN)
            {
                RenameCircuit(circuit, "MMXN");
                AddRFLOInstance(circuit);
                UpdateNumberOfEnabledPMUs(circuit.Measures);
                // Same as the MMXU case, but rebuilds the measures with single-phase defaults.
                circuit.Measures = Components.IEC61850.Util.Constants.SinglePhaseLogicalNodes.Select(o => CreateNewMeasure(o, circuit.Instance, circuit.Prefix)).ToList();
            }

            string oldType = circuit.Type;
            circuit.Type = GetCircuitType(selectedCurrentNumber, selectedVoltageNumber);

            // If was changed the circuit type (full - single), the values of nominal frequency and 
            // positive sequence voltage of PMU and sequence of each circuit, need to be updated.
            if (oldType != circuit.Type)
            {
                foreach (var item in circuit.Measures.Where(o => o.LnClass == "MSQI").ToList())
                {
                    SequenceNamesObject seq = item.Data as SequenceNamesObject;
                    // A circuit that was current-only now has voltage inputs, so its MSQI measures
                    // get the voltage sequence names. A circuit that was voltage-only gets the
                    // current names instead. Leaving "complete" changes no names.
                    if (oldType == "current")
                    {
                        seq.NegativeSequenceVoltageName = "VS-";
                        seq.PositiveSequenceVoltageName = "VS+";
                        seq.ZeroSequenceVoltageName = "VS0";
                    }
                    else if (oldType == "voltage")
                    {
                        seq.NegativeSequenceCurrentName = "IS-";
                        seq.PositiveSequenceCurrentName = "IS+";
                        seq.ZeroSequenceCurrentName = "IS0";
                    }
                }

                // For a partial circuit (current or voltage only), each non-MSQI PMU measure gets
                // the default reference frequency computed for this circuit and the measure's
                // prefix.
                if (circuit.Type != "complete")
                {
                    // Default reference frequency definition
                    circuit.Measures.Where(o => (o.Type == MeasurementsType.PMU_M || o.Type == MeasurementsType.PMU_P) && o.LnClass != "MSQI")
                        .ToList().ForEach(mes => (mes.Data as PMUObject).FrequenceReference = Model.PMU.GetDefaultReferenceFrequency(circuit, mes.Prefix));
                }
            }
        }

        /// <summary>
        /// Fills in fault-locator data from the FLO device only for measures without data. Data
        /// already present, such as edits made in this session, is kept.
        /// </summary>
        public void LoadMeasuresData(AnalogCircuitObject circuit)
        {
            tLDevice FLODevice = Parameters.ActiveConfiguration.GetLDevice("FLO");
            foreach (MeasureObject mes in circuit.Measures)
            {
                if (mes.Type == MeasurementsType.FaultLocator)
                {
                    if (mes.Data == null)
                    {
                        tLN FLOLN = SCLObjectManagerBase.GetLN(FLODevice, mes.LnClass, mes.Prefix, mes.Instance);
                        mes.Data = Model.ImpedanceFaultLocator.GetImpedanceFaultLocatorData(FLOLN);
                    }
                }
            }
        }

        public void UpdateAvailableRFLOInstances()
        {
            // Rebuilt from 1 to 32 minus every fault-locator instance used by any circuit, so the
            // result does not depend on the list's previous contents.
            AvailableRFLOInstances = Enumerable.Range(1, 32).ToList();
            foreach (var circuit in Circuits)
            {
                var inst = GetRFLOInstancesFromCircuit(circuit);
                AvailableRFLOInstances = AvailableRFLOInstances.Except(inst).ToList();
            }
        }

        /// <summary>
        /// Checks that each voltage input's loaded ratio matches nominal / secondary for its
        /// circuit. Configurations above version 2.1 skip the check and always pass.
        /// </summary>
        public bool ValidateRatioValues()
        {
            if (Parameters.ConfigVersion > 2.1m)
            {
                return true;
            }

            foreach (var circuit in Circuits)
            {
                if (!ValidateRatioValue(circuit.VoltageInputs.NominalValue, circuit.VoltageInputs.PhaseA) ||
                    !ValidateRatioValue(circuit.VoltageInputs.NominalValue, circuit.VoltageInputs.PhaseB) ||
                    !ValidateRatioValue(circuit.VoltageInputs.NominalValue, circuit.VoltageInputs.PhaseC) ||
                    !ValidateRatioValue(circuit.VoltageInputs.NominalValue, circuit.VoltageInputs.Neutral))
                {
                    return false;
                }
            }
            return true;
        }


        #region Private Methods
        /// <summary>
        /// Returns null for a Synth placeholder so the phase becomes unselected. Real inputs and
        /// null pass through unchanged.
        /// </summary>
        private tLN RemoveSelectedSynthesized(tLN input)
        {
            if (input != null && input.lnClass == "Synth")
            {
                return null;
            }
            return input;
        }

        private bool ValidateRatioValue(decimal nominalValue, tLN source)
        {
            // Empty phases and Synth placeholders have no stored ratio, so they count as matching.
            if (source == null || source.lnClass == "Synth")
            {
                return true;
            }

            var logNodeName = source.prefix + source.lnClass + source.inst;
            try
            {
                int decimals = TXTRInput.GetRatioStepSize();
                decimal ratio = decimal.Parse(originalRatio[logNodeName]);
                decimal secondaryValue = decimal.Parse(originalSecondaryValue[logNodeName]);
                // The value from GetRatioStepSize is used as the number of decimal places. For
                // example, nominal 230000 over secondary 115 gives 2000, which matches a stored
                // ratio of 2000.
                return Math.Round(nominalValue / secondaryValue, decimals) == Math.Round(ratio, decimals);
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error checking ratio value of the {logNodeName} logical node.", ex);
                return false;
            }
        }

        private List<int> GetRFLOInstancesFromCircuit(AnalogCircuitObject circuit)
        {
            // Measures with an empty Instance are skipped. Every other instance must parse as an
            // integer, or int.Parse throws.
            return circuit.Measures.Where(o => o.Type == MeasurementsType.FaultLocator && o.Instance != string.Empty).Select(p => int.Parse(p.Instance)).ToList();
        }

        private void AddRFLOInstance(AnalogCircuitObject circuit)
        {
            var inst = GetRFLOInstancesFromCircuit(circuit);
            // Sorting keeps the numbers the circuit released in ascending order with the rest of
            // the pool.
            AvailableRFLOInstances.AddRange(inst);
            AvailableRFLOInstances.Sort();
        }

        private void UpdateNumberOfEnabledPMUs(List<MeasureObject> measures)
        {
            // PMU keys are prefix + class + instance, the same form as the entries in
            // AnalogCircuits.EnabledPMUs. Except also removes duplicates from the remaining list.
            var PMUs = measures.Where(o => o.Type == MeasurementsType.PMU_P || o.Type == MeasurementsType.PMU_M).Select(p => p.Prefix + p.LnClass + p.Instance).ToList();
            AnalogCircuits.EnabledPMUs = AnalogCircuits.EnabledPMUs.Except(PMUs).ToList();
        }

        /// <summary>
        /// New measures start enabled, with the circuit's instance as text and the given prefix.
        /// </summary>
        private MeasureObject CreateNewMeasure(string lnClass, int instance, string prefix = "")
        {
            return new MeasureObject()
            {
                Enabled = true,
                Instance = instance.ToString(),
                LnClass = lnClass,
                Prefix = prefix
            };
        }

        /// <summary>
        /// Returns true without asking when the circuit is not linked to any recorder. When it is
        /// linked, the user is asked, and on acceptance the source key is queued once for unlinking
        /// in OkClick.
        /// </summary>
        private bool CanChangeType(AnalogCircuitObject circuit)
        {
            bool canChangeType = true;
            string recorder = string.Empty;

            if (canChangeType && CircuitIsLinkedToRecorder(circuit, ref recorder))
            {
                string question = string.Format(Langs.The_circuit_is_linked_to_the + "\n{2} {3}", circuit.Name, recorder, Langs.Continuing_this_action_the_reference_will_be_removed_from_recorder, Langs.Would_you_like_to_continue);
                canChangeType = GetService<IMessageBoxService>().ShowQuestionMessage(question, false) == MessageBoxResult.Yes;

                if (canChangeType)
                {
                    // Add the circuit in a list to remove the measures allocated in recorder observers before saving
                    if (!measurementSourcesToRemove.Contains(circuit.Prefix + circuit.LnClass + circuit.Instance.ToString()))
                    {
                        measurementSourcesToRemove.Add(circuit.Prefix + circuit.LnClass + circuit.Instance.ToString());
                    }
                }
            }

            return canChangeType;
        }

        /// <summary>
        /// Recomputes the current dropdowns and the current synthesized count. numOfSynthCurrent
        /// restarts at 0 and grows during the loop, so the AvailableInputsToSynthesize read for
        /// each circuit includes only the current groups counted before it.
        /// </summary>
        private void UpdateCurrentInputsItemsSource()
        {
            numOfSynthCurrent = 0;
            foreach (var item in Circuits)
            {
                if (item.CurrentInputs != null)
                {
                    bool hasSynth = GroupHasSynthesized(item.CurrentInputs);
                    // Synth is hidden once no slot is free, and also for a group that already has
                    // a Synth phase, so each group holds at most one. GetInputs still keeps it for
                    // the phase that currently holds it.
                    bool removeSynth = (AvailableInputsToSynthesize == 0) | hasSynth;
                    item.CurrentInputs.ItemsSourcePhaseA = GetInputs(currentInputs, item.CurrentInputs.PhaseA, removeSynth);
                    item.CurrentInputs.ItemsSourcePhaseB = GetInputs(currentInputs, item.CurrentInputs.PhaseB, removeSynth);
                    item.CurrentInputs.ItemsSourcePhaseC = GetInputs(currentInputs, item.CurrentInputs.PhaseC, removeSynth);
                    item.CurrentInputs.ItemsSourceNeutral = GetInputs(currentInputs, item.CurrentInputs.Neutral, removeSynth);
                    if (hasSynth)
                    {
                        numOfSynthCurrent++;
                    }
                }
            }
            UpdateIsAdvancedButtonEnabled();
            RaisePropertyChanged("AvailableInputsToSynthesize");
        }

        private void UpdateVoltageInputsItemsSource()
        {
            numOfSynthVoltage = 0;
            foreach (var item in Circuits)
            {
                if (item.VoltageInputs != null)
                {
                    bool hasSynth = GroupHasSynthesized(item.VoltageInputs);
                    // Same rule as for currents, and open-delta circuits never get the Synth
                    // option.
                    bool removeSynth = (AvailableInputsToSynthesize == 0) | hasSynth | item.IsOpenDelta;
                    item.VoltageInputs.ItemsSourcePhaseA = GetInputs(voltageInputs, item.VoltageInputs.PhaseA, removeSynth);
                    item.VoltageInputs.ItemsSourcePhaseB = GetInputs(voltageInputs, item.VoltageInputs.PhaseB, removeSynth);
                    item.VoltageInputs.ItemsSourcePhaseC = GetInputs(voltageInputs, item.VoltageInputs.PhaseC, removeSynth);
                    item.VoltageInputs.ItemsSourceNeutral = GetInputs(voltageInputs, item.VoltageInputs.Neutral, removeSynth);
                    if (hasSynth)
                    {
                        numOfSynthVoltage++;
                    }
                }
            }
            UpdateIsAdvancedButtonEnabled();
            RaisePropertyChanged("AvailableInputsToSynthesize");
        }

        /// <summary>
        /// Enabled when at least one phase across all circuits has an input, with Synth
        /// placeholders included in the count.
        /// </summary>
        private void UpdateIsAdvancedButtonEnabled()
        {
            int total = 0;
            foreach (AnalogCircuitObject circuit in Circuits)
            {
                if (circuit.VoltageInputs != null)
                {
                    total += SelectedInputsNumber(circuit.VoltageInputs);
                }
                if (circuit.CurrentInputs != null)
                {
                    total += SelectedInputsNumber(circuit.CurrentInputs);
                }
            }

            IsAdvancedButtonEnabled = (total > 0) ? true : false;
            RaisePropertyChanged("IsAdvancedButtonEnabled");
        }

        /// <summary>
        /// True when any of the four phases holds a "Synth" placeholder.
        /// </summary>
        private bool GroupHasSynthesized(InputsObject inputs)
        {
            if (inputs.PhaseA != null && inputs.PhaseA.lnClass == "Synth")
            {
                return true;
            }
            if (inputs.PhaseB != null && inputs.PhaseB.lnClass == "Synth")
            {
                return true;
            }
            if (inputs.PhaseC != null && inputs.PhaseC.lnClass == "Synth")
            {
                return true;
            }
            if (inputs.Neutral != null && inputs.Neutral.lnClass == "Synth")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps the circuit into the other class under the first free number of that class and
        /// returns its old number to the front of its pool. For example, MMXN3 with MMXU pool [1,
        /// 4] becomes MMXU1, and 3 heads the MMXN pool. An empty target pool makes the index throw.
        /// </summary>
        private void RenameCircuit(AnalogCircuitObject circuit, string newType)
        {
            if (newType == "MMXU" && circuit.LnClass != "MMXU")
            {
                availableMMXNInstances.Insert(0, circuit.Instance);
                circuit.Instance = availableMMXUInstances[0];
                availableMMXUInstances.Remove(circuit.Instance);
                circuit.LnClass = "MMXU";
            }
            else if (newType == "MMXN" && circuit.LnClass != "MMXN")
            {
                availableMMXUInstances.Insert(0, circuit.Instance);
                circuit.Instance = availableMMXNInstances[0];
                availableMMXNInstances.Remove(circuit.Instance);
                circuit.LnClass = "MMXN";
            }
        }

        /// <summary>
        /// Dropdown entries for one input kind: "None" first, then one entry per driver input, then
        /// "Synth" last. For example, prefix "I", TCTR, instance 3 gives key "ITCTR3" shown as
        /// "I_TCTR3". A repeated key makes Add throw.
        /// </summary>
        private Dictionary<string, string> GetItems(string type)
        {
            Dictionary<string, string> inputs = new Dictionary<string, string>();
            inputs.Add("None", "------");
            List<TXTRInputObject> itemsList;
            if (type == "TCTR")
            {
                itemsList = Parameters.ActiveDriver.CurrentInputs;
            }
            else
            {
                itemsList = Parameters.ActiveDriver.VoltageInputs;
            }
            foreach (var item in itemsList)
            {
                string key = $"{item.Prefix}{item.LnClass}{item.Instance}";
                string value = $"{item.Prefix}_{item.LnClass}{item.Instance}";
                inputs.Add(key, value);
            }
            inputs.Add("Synth", Langs.Synthesized);
            return inputs;
        }

        private Dictionary<string, string> GetInputs(Dictionary<string, string> allInputs, tLN input, bool removeSynth = false)
        {
            // Each phase gets its own copy, so removing Synth from one list leaves the shared
            // master and the other phases unaffected.
            Dictionary<string, string> inputs = new Dictionary<string, string>(allInputs);
            if (removeSynth)
            {
                // The Synth entry is kept when this phase already holds it, so the current
                // selection stays in its own list.
                if (input == null || input.lnClass != "Synth")
                {
                    inputs.Remove("Synth");
                }
            }
            return inputs;
        }

        private tLN LoadInput(tLN inputNode)
        {
            if (inputNode != null)
            {
                // The "D" setting is parsed as a boolean. "true" turns the node into a Synth
                // placeholder with an empty instance, while a missing "D" or text other than true
                // or false throws.
                string sSynth = inputNode.DOI.FirstOrDefault(p => p.name == "D").DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value;
                if (Boolean.Parse(sSynth))
                {
                    inputNode = new tLN() { lnClass = "Synth", inst = string.Empty };
                }
            }
            return inputNode;
        }

        private void SaveInputs(InputsObject inputs)
        {
            if (inputs != null)
            {
                SaveInput(inputs.PhaseA);
                SaveInput(inputs.PhaseB);
                SaveInput(inputs.PhaseC);
                SaveInput(inputs.Neutral);
            }
        }

        /// <summary>
        /// Adds a real input node to the MET device when no existing input has the same lnClass +
        /// inst (the prefix is ignored). The LN array is replaced with a new one because arrays
        /// cannot grow.
        /// </summary>
        private void SaveInput(tLN input)
        {
            var metLNs = metDevice.LN.ToList();
            var metLNsEndereco = AnalogCircuits.GetAllInputs().Select(o => o.lnClass + o.inst).ToList();
            if (input != null && input.lnClass != "Synth" && !metLNsEndereco.Contains(input.lnClass + input.inst))
            {
                metLNs.Add(input);
                metDevice.LN = metLNs.ToArray();
            }
        }

        /// <summary>
        /// Turns the group's first Synth placeholder (order A, B, C, N) into a new TCTR or TVTR
        /// node. Its ratings are copied from the group's first real input, and it takes the current
        /// instance number and the first free slot. Both counters are passed by ref so OkClick can
        /// number the groups one after another.
        /// </summary>
        private void SaveSynthesizedChannel(InputsObject inputs, string type, ref int instance, ref int synId)
        {
            if (inputs != null)
            {
                bool hasSynthesized = false;
                tLN synthesizedLN = null;
                if (availableAddressesToSynth.Count > 0)
                {
                    // Without a free slot or a real input to copy from, synthesizedLN stays null.
                    // The placeholder below is then set to null, leaving that phase without an
                    // input.
                    Dictionary<string, string> inputValues = GetInputValues(inputs);
                    if (inputValues.Count > 0)
                    {
                        if (type == "TCTR")
                        {
                            synthesizedLN = TCTRInput.Create(instance, availableAddressesToSynth[0],
                            inputValues["ARtg"],
                            inputValues["ASecRTG"],
                            inputValues["HzRtg"],
                            inputValues["Rat"],
                            inputValues["Cor"],
                            true.ToString().ToLower(),
                            string.Empty,
                            synId.ToString(),
                            string.Empty,
                            string.Empty);
                        }
                        else
                        {
                            synthesizedLN = TVTRInput.Create(instance, availableAddressesToSynth[0],
                            inputValues["VRtg"],
                            inputValues["VSecRTG"],
                            inputValues["HzRtg"],
                            inputValues["Rat"],
                            inputValues["Cor"],
                            true.ToString().ToLower(),
                            string.Empty,
                            synId.ToString(),
                            string.Empty,
                            string.Empty);
                        }
                    }
                }

                if (inputs.PhaseA != null && inputs.PhaseA.lnClass == "Synth")
                {
                    hasSynthesized = true;
                    inputs.PhaseA = synthesizedLN;
                }
                else if (inputs.PhaseB != null && inputs.PhaseB.lnClass == "Synth")
                {
                    hasSynthesized = true;
                    inputs.PhaseB = synthesizedLN;
                }
                else if (inputs.PhaseC != null && inputs.PhaseC.lnClass == "Synth")
                {
                    hasSynthesized = true;
                    inputs.PhaseC = synthesizedLN;
                }
                else if (inputs.Neutral != null && inputs.Neutral.lnClass == "Synth")
                {
                    hasSynthesized = true;
                    inputs.Neutral = synthesizedLN;
                }

                // All four phases get the same SynId, linking the real inputs to the synthesized
                // one. For example, the first group gets SynId 1 and FIRST_SYNTHESIZED_INSTANCE,
                // and the next group gets 2 and that instance plus 1.
                if (hasSynthesized && synthesizedLN != null)
                {
                    SaveChannelSynId(inputs.PhaseA, synId);
                    SaveChannelSynId(inputs.PhaseB, synId);
                    SaveChannelSynId(inputs.PhaseC, synId);
                    SaveChannelSynId(inputs.Neutral, synId);

                    synId++;
                    instance++;

                    // The new node is appended to the MET device, and its slot is removed so the
                    // next group takes the following one.
                    tLDevice metDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
                    List<tLN> metLNs = metDevice.LN.ToList();
                    metLNs.Add(synthesizedLN);
                    metDevice.LN = metLNs.ToArray();
                    availableAddressesToSynth.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Reads the ratings from the first real input in A, B, C, N order. Current inputs use ARtg
        /// and ASecRTG, and others use VRtg and VSecRTG. An empty dictionary means no real input
        /// was found, and SaveSynthesizedChannel then creates nothing.
        /// </summary>
        private Dictionary<string, string> GetInputValues(InputsObject inputs)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            tLN input = null;
            if (inputs.PhaseA != null && inputs.PhaseA.lnClass != "Synth")
            {
                input = inputs.PhaseA;
            }
            else if (inputs.PhaseB != null && inputs.PhaseB.lnClass != "Synth")
            {
                input = inputs.PhaseB;
            }
            else if (inputs.PhaseC != null && inputs.PhaseC.lnClass != "Synth")
            {
                input = inputs.PhaseC;
            }
            else if (inputs.Neutral != null && inputs.Neutral.lnClass != "Synth")
            {
                input = inputs.Neutral;
            }

            if (input != null)
            {
                string doName = input.lnClass == "TCTR" ? "ARtg" : "VRtg";
                values[doName] = SCLObjectManagerBase.GetDOIValue(input, doName);

                if (input.lnClass == "TCTR")
                {
                    values["ASecRTG"] = SCLObjectManagerBase.GetDOIValue(input, "ASecRTG");
                }
                else
                {
                    values["VSecRTG"] = SCLObjectManagerBase.GetDOIValue(input, "VSecRTG");
                }

                values["HzRtg"] = SCLObjectManagerBase.GetDOIValue(input, "HzRtg");
                values["Rat"] = SCLObjectManagerBase.GetDOIValue(input, "Rat");
                values["Cor"] = SCLObjectManagerBase.GetDOIValue(input, "Cor");
            }

            return values;
        }

        /// <summary>
        /// Resets every input node of one class to not synthesized, so OkClick rebuilds the
        /// synthesized channels from scratch on each save.
        /// </summary>
        private void ClearSynthesizedChannels(List<tLN> inputNodes)
        {
            foreach (var input in inputNodes)
            {
                SaveNotSynthesized(input);
            }
        }

        private void SaveChannelSynId(tLN inputNode, int synId)
        {
            if (inputNode != null)
            {
                // The node must have a SynId DOI with a setVal DAI, or this line throws.
                inputNode.DOI.FirstOrDefault(p => p.name == "SynId").DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value = synId.ToString();
            }
        }

        private void SaveNotSynthesized(tLN inputNode)
        {
            // Writes "false" to D and "0" to SynId. Both DOIs must exist on the node.
            inputNode.DOI.FirstOrDefault(p => p.name == "D").DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value = false.ToString().ToLower();
            inputNode.DOI.FirstOrDefault(p => p.name == "SynId").DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value = "0";
        }

        private void NewCircuitClick()
        {
            // Blocked when no MMXN number is free or 32 circuits already exist, because every new
            // circuit starts as MMXN.
            if (availableMMXNInstances.Count() == 0 || Circuits.Count == 32)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(string.Format(Langs.No_instance_available, "MMXN"));
                return;
            }

            AnalogCircuitObject circuit = CreateNewCircuit("complete");
            if (circuit != null)
            {
                Circuits.Add(circuit);
                UpdateCurrentInputsItemsSource();
                UpdateVoltageInputsItemsSource();
                Thread.Sleep(100);
            }
            RaisePropertyChanged("ExistsCircuits");
        }

        private void RemoveCircuitClick(object selectedItems)
        {
            if (selectedItems != null)
            {
                RemoveCircuits((System.Collections.IList)selectedItems);
            }
        }

        /// <summary>
        /// Creates an MMXN circuit under the first free MMXN number and claims that number. It has
        /// single-phase default measures, an empty name (which ValidateCircuits later rejects),
        /// wiring "S", disabled groups and nominal values of 1000 for current and 230000 for
        /// voltage.
        /// </summary>
        private AnalogCircuitObject CreateNewCircuit(string type)
        {
            int instance = availableMMXNInstances[0];
            var newDescription = string.Empty;
            AnalogCircuitObject newCircuit = new AnalogCircuitObject
            {
                Name = newDescription,
                Prefix = string.Empty,
                Instance = instance,
                LnClass = "MMXN",
                Type = type,
                Measures = Components.IEC61850.Util.Constants.SinglePhaseLogicalNodes.Select(o => CreateNewMeasure(o, instance)).ToList()
            };

            newCircuit.CurrentInputs = new InputsObject
            {
                Enabled = false,
                WiringType = "S",                
                NominalValue = 1000,
            };

            newCircuit.VoltageInputs = new InputsObject
            {
                Enabled = false,
                WiringType = "S",
                NominalValue = 230000,
            };

            availableMMXNInstances.Remove(instance);
            return newCircuit;
        }

        private bool CircuitIsLinkedToRecorder(AnalogCircuitObject circuit, ref string recorder)
        {
            // Sources already queued for unlinking are treated as unlinked, so the user is not
            // asked about them twice.
            if (measurementSourcesToRemove.Contains(circuit.LnClass + circuit.Instance.ToString()))
            {
                return false;
            }

            string measure = circuit.Prefix + circuit.LnClass + circuit.Instance.ToString();
            // The recorders are checked in this order: disturbance, continuous disturbance, then
            // trend with arguments "1" and 0. recorder names the first one where a link is found.
            // When none matches, recorder still holds the trend label but the result is false.
            recorder = Langs.Disturbance_Recorder;
            bool measureLinked = Recorder.MeasureIsLinked(measure, RecorderType.DisturbanceRecorder);
            if (!measureLinked)
            {
                recorder = Langs.Continuous_Disturbance_Recorder;
                measureLinked = Recorder.MeasureIsLinked(measure, RecorderType.ContinuousDisturbance);
            }
            if (!measureLinked)
            {
                recorder = Langs.Trend_Recorder;
                measureLinked = TrendRecorder.MeasureIsLinked("1", 0, measure);
            }

            return measureLinked;
        }

        private List<int> GetAvailableAddresses()
        {
            // Eight consecutive slot numbers starting one below
            // DR60Constants.FIRST_SYNTHESIZED_INSTANCE. The count of 8 caps how many groups can
            // hold a synthesized phase.
            return Enumerable.Range(DR60Constants.FIRST_SYNTHESIZED_INSTANCE - 1, 8).ToList();
        }

        /// <summary>
        /// Checks every real input of every circuit and throws at the first ratio outside the
        /// driver's minimum and maximum.
        /// </summary>
        private void ValidateAllRatiosRange()
        {
            decimal minValue = TXTRInput.GetRatioMinimumValue();
            decimal maxValue = TXTRInput.GetRatioMaximumValue();

            foreach (var circuit in Circuits)
            {
                InputsObject inputs = circuit.CurrentInputs;
                ValidateRatioRange(circuit, inputs.PhaseA, minValue, maxValue);
                ValidateRatioRange(circuit, inputs.PhaseB, minValue, maxValue);
                ValidateRatioRange(circuit, inputs.PhaseC, minValue, maxValue);
                ValidateRatioRange(circuit, inputs.Neutral, minValue, maxValue);

                inputs = circuit.VoltageInputs;
                ValidateRatioRange(circuit, inputs.PhaseA, minValue, maxValue);
                ValidateRatioRange(circuit, inputs.PhaseB, minValue, maxValue);
                ValidateRatioRange(circuit, inputs.PhaseC, minValue, maxValue);
                ValidateRatioRange(circuit, inputs.Neutral, minValue, maxValue);
            }
        }

        private void ValidateRatioRange(AnalogCircuitObject circuit, tLN input, decimal minValue, decimal maxValue)
        {
            if (input == null || input.lnClass == "Synth")
            {
                return;
            }
            // A TCTR input uses the circuit's current nominal value, and any other class uses the
            // voltage nominal value. The ratio itself comes from AnalogCircuits.GetRatioValue.
            decimal nominalValue = input.lnClass == "TCTR" ? circuit.CurrentInputs.NominalValue : circuit.VoltageInputs.NominalValue;
            decimal ratioValue = AnalogCircuits.GetRatioValue(input.lnClass, input, nominalValue);
            if (ratioValue < minValue || ratioValue > maxValue)
            {
                string format = TXTRInput.GetRatioFormat();
                throw new Exception(string.Format(Langs.Ratio_between_primary_nominal_value_and_secondary_value,
                    circuit.Name, minValue.ToString(format), maxValue.ToString(format)));
            }
        }

        /// <summary>
        /// Runs inside OkClick and signals failure by throwing. Each circuit may be reclassed,
        /// renamed or rewired before a later check throws, and those changes stay in place when
        /// validation stops partway.
        /// </summary>
        private void ValidateCircuits()
        {
            foreach (var circuit in Circuits)
            {
                VerifyCircuitType(circuit);
                Components.Base.Util.Utility.ValidateName(circuit.Name);

                // Status bar updating
                RaiseDataUpdated();

                // search for the equivalent circuit on the original list
                var originalCircuit = originalCircuits.FirstOrDefault(o => o.LnClass == circuit.LnClass && o.Instance == circuit.Instance);
                // Reclassing can change the circuit's number, so the lookup retries the other
                // class with the same instance number.
                if (originalCircuit == null)
                {
                    // Since the user can rename a MMXN circuit to MMXU and vice versa, we
                    // need to check if are trying to rename to the original instance of the
                    // circuit if we are using the same description binned to the same instance.
                    // So if the user changed the circuit class from MMXN to MMXU for instance,
                    // we must search for the equivalent circuit on the original list using the
                    // MMXN class in this search
                    var lnClass = circuit.LnClass == "MMXU" ? "MMXN" : "MMXU";
                    originalCircuit = originalCircuits.FirstOrDefault(o => o.LnClass == lnClass && o.Instance == circuit.Instance);
                }

                int selectedCurrentNumber = SelectedInputsNumber(circuit.CurrentInputs);
                int selectedVoltageNumber = SelectedInputsNumber(circuit.VoltageInputs);
                // Three-phase combinations get wiring "Y" and single-phase ones get "S". Anything
                // else, such as two inputs in a group, is rejected.
                if (ValidateMMXU(circuit, selectedCurrentNumber, selectedVoltageNumber))
                {
                    circuit.CurrentInputs.WiringType = "Y";
                    circuit.VoltageInputs.WiringType = "Y";
                }
                else if (ValidateMMXN(circuit, selectedCurrentNumber, selectedVoltageNumber))
                {
                    circuit.CurrentInputs.WiringType = "S";
                    circuit.VoltageInputs.WiringType = "S";
                }
                else
                {
                    throw new Exception($"{Langs.Inputs_do_not_match_the_wiring_type} [{circuit.LnClass + circuit.Instance.ToString()}]");
                }

                // Open-delta circuits must use three distinct inputs. An input may be shared only
                // with the same phase of another open-delta circuit.
                if (circuit.IsOpenDelta)
                {
                    if (!ValidateOpenDelta(circuit))
                    {
                        throw new Exception(string.Format(Langs.Inputs_of_the_Open_Delta_circuit_must_be_different_each_other, circuit.LnClass + circuit.Instance.ToString()));
                    }
                    if (!ValidateOpenDeltaInputs(circuit))
                    {
                        throw new Exception(string.Format(Langs.Open_delta_circuit_inputs_can_only_be_used_in_the_same_phase_of_another_open_delta_circuit + Environment.NewLine + Langs.Please_check_the_voltage_inputs_of_the_circuit, circuit.LnClass + circuit.Instance.ToString()));
                    }
                }

                // A group with exactly one input cannot make that input a Synth placeholder.
                if (selectedCurrentNumber == 1 && GroupHasSynthesized(circuit.CurrentInputs))
                {
                    throw new Exception(string.Format(Langs.The_single_phase_current_input_from_circuit_cannot_be_synthesized, circuit.LnClass + circuit.Instance.ToString()));
                }
                if (selectedVoltageNumber == 1 && GroupHasSynthesized(circuit.VoltageInputs))
                {
                    throw new Exception(string.Format(Langs.The_single_phase_voltage_input_from_circuit_cannot_be_synthesized, circuit.LnClass + circuit.Instance.ToString()));
                }
                if (string.IsNullOrWhiteSpace(circuit.Name))
                {
                    throw new Exception(string.Format(Langs.The_circuit_must_have_a_description, circuit.LnClass + circuit.Instance.ToString()));
                }
                if (!Utility.ValidateIdentififer(circuit.Name))
                {
                    throw new Exception(Langs.The_name_cannot_contain_any_class_identifier_of_a_logical_node);
                }
                
                // The type is recomputed after the checks, so the comparison below uses the final
                // input counts.
                circuit.Type = GetCircuitType(selectedCurrentNumber, selectedVoltageNumber);
                if (originalCircuit != null)
                {
                    // if there are differences between the current changed circuit and the original circuit
                    // we must validate this change
                    if (circuit.Type != originalCircuit.Type ||
                        circuit.CurrentInputs.WiringType != originalCircuit.CurrentInputs.WiringType ||
                        circuit.VoltageInputs.WiringType != originalCircuit.VoltageInputs.WiringType ||
                        ChangedNeutralPhase(circuit, originalCircuit))
                    {
                        if (!CanChangeType(originalCircuit))
                        {
                            // the current circuit is different from the original one but cannot change the type,
                            // so we restore the original values of this circuit.
                            circuit.Type = originalCircuit.Type;
                            circuit.CurrentInputs.WiringType = originalCircuit.CurrentInputs.WiringType;
                            circuit.VoltageInputs.WiringType = originalCircuit.VoltageInputs.WiringType;
                            // The empty message tells OkClick to show no dialog. The edit stays
                            // open with this circuit restored to its original type and wiring.
                            throw new Exception(string.Empty);
                        }
                    }
                }

                if ((circuit.CurrentInputs.Enabled && !circuit.CurrentInputs.IsNominalValueValid) ||
                    (circuit.VoltageInputs.Enabled && !circuit.VoltageInputs.IsNominalValueValid))
                {
                    // The nominal-value flags come from the selection handlers and are checked
                    // only for groups that are enabled.
                    throw new Exception(ComponentLangs.Nominal_value_is_out_of_range);
                }

                // The class follows the final wiring: "Y" needs MMXU and "S" needs MMXN.
                // RenameCircuit may change the instance number.
                if (circuit.CurrentInputs.WiringType == "Y" && circuit.LnClass != "MMXU")
                {
                    RenameCircuit(circuit, "MMXU");
                }
                if (circuit.CurrentInputs.WiringType == "S" && circuit.LnClass != "MMXN")
                {
                    RenameCircuit(circuit, "MMXN");
                }
                if (circuit.VoltageInputs.WiringType == "Y" && circuit.IsOpenDelta)
                {
                    // change wiring type to O when is an open delta circuit
                    circuit.VoltageInputs.WiringType = "O";
                }
            }
        }

        /// <summary>
        /// Compares only whether a neutral is present, not which input it is.
        /// </summary>
        private bool ChangedNeutralPhase(AnalogCircuitObject currentCircuit, AnalogCircuitObject originalCircuit)
        {
            // the circuit does not have current input neutral and the original one has
            if (currentCircuit.CurrentInputs.Neutral == null && originalCircuit.CurrentInputs.Neutral != null)
            {
                return true;
            }
            // the circuit has current input neutral and the original one does not
            if (currentCircuit.CurrentInputs.Neutral != null && originalCircuit.CurrentInputs.Neutral == null)
            {
                return true;
            }
            // the circuit does not have voltage input neutral and the original one has
            if (currentCircuit.VoltageInputs.Neutral == null && originalCircuit.VoltageInputs.Neutral != null)
            {
                return true;
            }
            // the circuit has voltage input neutral and the original one does not
            if (currentCircuit.VoltageInputs.Neutral != null && originalCircuit.VoltageInputs.Neutral == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single-phase combinations: one current and one voltage on the same phase, or one input
        /// of one kind and none of the other. For example, current A with voltage B fails, current
        /// A alone passes, and no inputs at all fails.
        /// </summary>
        private bool ValidateMMXN(AnalogCircuitObject circuit, int selectedCurrentNumber, int selectedVoltageNumber)
        {
            // if case of single phase measurements, make sure the selected combination is allowed
            if (selectedCurrentNumber == 1 && selectedCurrentNumber == selectedVoltageNumber)
            {
                if ((circuit.CurrentInputs.PhaseA != null && circuit.VoltageInputs.PhaseA != null)
                    || (circuit.CurrentInputs.PhaseB != null && circuit.VoltageInputs.PhaseB != null)
                    || (circuit.CurrentInputs.PhaseC != null && circuit.VoltageInputs.PhaseC != null)
                    || (circuit.CurrentInputs.Neutral != null && circuit.VoltageInputs.Neutral != null))
                {
                    return true;
                }
            }

            if (((selectedCurrentNumber == 1 && selectedVoltageNumber == 0) || (selectedVoltageNumber == 1 && selectedCurrentNumber == 0)))
            {
                return true;
            }
            return false;
        }

        private bool ValidateMMXU(AnalogCircuitObject circuit, int selectedCurrentNumber, int selectedVoltageNumber)
        {
            // A group passes with four inputs, or with three when none of them is the neutral (A,
            // B and C). For example, A, B, N fails.
            bool currentCheck = (selectedCurrentNumber != 3 || circuit.CurrentInputs.Neutral == null) && 
                (selectedCurrentNumber >= 3);

            bool voltageCheck = (selectedVoltageNumber != 3 || circuit.VoltageInputs.Neutral == null)
                && selectedVoltageNumber >= 3;

            // The circuit passes when both groups pass, or when one passes and the other has at
            // most one input. For example, currents A, B, C with voltage A only passes.
            return (currentCheck && voltageCheck) || (currentCheck && selectedVoltageNumber <= 1) || (voltageCheck && selectedCurrentNumber <= 1);
        }

        private bool ValidateOpenDelta(AnalogCircuitObject circuit)
        {
            // Phases A, B and C are required. The neutral is optional, but when present it must
            // also differ from the others.
            bool isValid = circuit.VoltageInputs.PhaseA != null && circuit.VoltageInputs.PhaseB != null && circuit.VoltageInputs.PhaseC != null;
            if (isValid)
            {
                List<string> phasesInput = new List<string>() {
                    GetInputName(circuit.VoltageInputs.PhaseA),
                    GetInputName(circuit.VoltageInputs.PhaseB),
                    GetInputName(circuit.VoltageInputs.PhaseC)
                };
                if (circuit.VoltageInputs.Neutral != null)
                {
                    phasesInput.Add(GetInputName(circuit.VoltageInputs.Neutral));
                }
                isValid = isValid && phasesInput.Distinct().Count() == phasesInput.Count;
            }
            return isValid;
        }

        /// <summary>
        /// Relies on ValidateOpenDelta having run first, so phases A, B and C are present. For
        /// example, if another open-delta circuit uses V1 on phase A, this circuit may use V1 on A
        /// but not on B. No non-open-delta circuit may use any of its inputs.
        /// </summary>
        private bool ValidateOpenDeltaInputs(AnalogCircuitObject circuit)
        {
            string phaseA = GetInputName(circuit.VoltageInputs.PhaseA);
            string phaseB = GetInputName(circuit.VoltageInputs.PhaseB);
            string phaseC = GetInputName(circuit.VoltageInputs.PhaseC);
            bool hasNeutral = circuit.VoltageInputs.Neutral != null;
            Dictionary<string, string> phasesInput = new Dictionary<string, string>() {
                { "A", phaseA },
                { "B", phaseB },
                { "C", phaseC }
            };
            if (hasNeutral)
            {
                phasesInput.Add("N", GetInputName(circuit.VoltageInputs.Neutral));
            }

            // This list includes the circuit itself. Its own phases are compared only under
            // different keys, which ValidateOpenDelta already keeps distinct.
            List<AnalogCircuitObject> delta = Circuits.Where(o => o.IsOpenDelta).ToList();
            List<string> aPhase = delta.Select(o => GetInputName(o.VoltageInputs.PhaseA)).Distinct().ToList();
            List<string> bPhase = delta.Select(o => GetInputName(o.VoltageInputs.PhaseB)).Distinct().ToList();
            List<string> cPhase = delta.Select(o => GetInputName(o.VoltageInputs.PhaseC)).Distinct().ToList();
            Dictionary<string, List<string>> deltaPhases = new Dictionary<string, List<string>>() {
                { "A", aPhase },
                { "B", bPhase },
                { "C", cPhase }
            };
            if (delta.Exists(o => o.VoltageInputs.Neutral != null))
            {
                var nPhases = delta.FindAll(o => o.VoltageInputs.Neutral != null).Select(o => GetInputName(o.VoltageInputs.Neutral)).Distinct().ToList();
                deltaPhases.Add("N", nPhases);
            }            
            foreach (var phase1 in phasesInput)
            {
                foreach (var phase2 in deltaPhases)
                {
                    if (phase1.Key != phase2.Key)
                    {
                        if (phase2.Value.Contains(phase1.Value))
                        {
                            return false;
                        }
                    }
                }
            }

            // Missing phases of other circuits add null names, and these never match because this
            // circuit's phases are not null.
            List<AnalogCircuitObject> circs = Circuits.Where(o => !o.IsOpenDelta).ToList();
            List<string> elements = circs.Select(o => GetInputName(o.VoltageInputs.PhaseA)).ToList();
            elements.AddRange(circs.Select(o => GetInputName(o.VoltageInputs.PhaseB)).ToList());
            elements.AddRange(circs.Select(o => GetInputName(o.VoltageInputs.PhaseC)).ToList());
            if (circs.Exists(o => o.VoltageInputs.Neutral != null))
            {
                elements.AddRange(circs.FindAll(o => o.VoltageInputs.Neutral != null).Select(o => GetInputName(o.VoltageInputs.Neutral)).ToList());
            }
            elements = elements.Distinct().ToList();
            if (elements.Contains(phaseA) || elements.Contains(phaseB) || elements.Contains(phaseC))
            {
                return false;
            }
            if (hasNeutral && elements.Contains(GetInputName(circuit.VoltageInputs.Neutral)))
            {
                return false;
            }
            return true;
        }

        private string GetInputName(tLN input)
        {
            if (input != null)
            {
                // The same prefix + lnClass + inst form used as the key of the original-value
                // dictionaries.
                return $"{input.prefix}{input.lnClass}{input.inst}";
            }
            return null;
        }

        /// <summary>
        /// Counts the phases that have an input, from 0 to 4. Synth placeholders count as inputs.
        /// </summary>
        private int SelectedInputsNumber(InputsObject inputs)
        {
            List<tLN> OnlySelectedInputs = new List<tLN>();

            if (inputs.PhaseA != null)
            {
                OnlySelectedInputs.Add(inputs.PhaseA);
            }
            if (inputs.PhaseB != null)
            {
                OnlySelectedInputs.Add(inputs.PhaseB);
            }
            if (inputs.PhaseC != null)
            {
                OnlySelectedInputs.Add(inputs.PhaseC);
            }
            if (inputs.Neutral != null)
            {
                OnlySelectedInputs.Add(inputs.Neutral);
            }

            return OnlySelectedInputs.Count;
        }

        private bool NominalValueIsEnabled(InputsObject inputs)
        {
            return (inputs.PhaseA != null) || (inputs.PhaseB != null) || (inputs.PhaseC != null) || (inputs.Neutral != null);
        }

        private void SaveOriginalCircuits()
        {
            foreach (var circuit in originalCircuits)
            {
                if (circuit.CurrentInputs.PhaseA != null) SaveOriginalValues(circuit.CurrentInputs.PhaseA);
                if (circuit.CurrentInputs.PhaseB != null) SaveOriginalValues(circuit.CurrentInputs.PhaseB);
                if (circuit.CurrentInputs.PhaseC != null) SaveOriginalValues(circuit.CurrentInputs.PhaseC);
                if (circuit.CurrentInputs.Neutral != null) SaveOriginalValues(circuit.CurrentInputs.Neutral);

                if (circuit.VoltageInputs.PhaseA != null) SaveOriginalValues(circuit.VoltageInputs.PhaseA);
                if (circuit.VoltageInputs.PhaseB != null) SaveOriginalValues(circuit.VoltageInputs.PhaseB);
                if (circuit.VoltageInputs.PhaseC != null) SaveOriginalValues(circuit.VoltageInputs.PhaseC);
                if (circuit.VoltageInputs.Neutral != null) SaveOriginalValues(circuit.VoltageInputs.Neutral);
            }
        }

        /// <summary>
        /// Stores the nameplate description, ratio, secondary rating and correction of one node.
        /// The first value stored for a key is kept. An exception is logged and stops only the
        /// remaining reads for this node.
        /// </summary>
        private void SaveOriginalValues(tLN source)
        {
            try
            {
                var logNodeName = $"{source.prefix}{source.lnClass}{source.inst}";

                string originalNamplt_d = source.DOI.FirstOrDefault(o => o.name == "NamPlt").DAI.FirstOrDefault(o => o.name == "d").Val[0].Value;
                if (!originalNamplt.ContainsKey(logNodeName))
                {
                    originalNamplt.Add(logNodeName, originalNamplt_d);
                }

                string originalRatio_setMag_f = source.DOI.FirstOrDefault(o => o.name == "Rat").SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value;
                if (!originalRatio.ContainsKey(logNodeName))
                {
                    originalRatio.Add(logNodeName, originalRatio_setMag_f);
                }

                string secondaryValueName = source.lnClass == "TCTR" ? "ASecRTG" : "VSecRTG";
                // When the secondary-rating DOI is absent, "1" is stored for TCTR and "115" for
                // other classes.
                string originalSecVal_setMag_f = source.lnClass == "TCTR" ? "1" : 115m.ToString();
                tDOI DOI_ASecRtg = source.DOI.FirstOrDefault(o => o.name == secondaryValueName);
                if (DOI_ASecRtg != null)
                {
                    originalSecVal_setMag_f = DOI_ASecRtg.SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value;
                }
                if (!originalSecondaryValue.ContainsKey(logNodeName))
                {
                    originalSecondaryValue.Add(logNodeName, originalSecVal_setMag_f);
                }

                string originalCor_setMag_f = source.DOI.FirstOrDefault(o => o.name == "Cor").SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value;
                if (!originalCor.ContainsKey(logNodeName))
                {
                    originalCor.Add(logNodeName, originalCor_setMag_f);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving original values.", ex);
            }
        }

        private void ResetOriginalCircuits()
        {
            foreach (var circuit in originalCircuits)
            {
                if (circuit.CurrentInputs.PhaseA != null) ResetOriginalValues(circuit.CurrentInputs.PhaseA);
                if (circuit.CurrentInputs.PhaseB != null) ResetOriginalValues(circuit.CurrentInputs.PhaseB);
                if (circuit.CurrentInputs.PhaseC != null) ResetOriginalValues(circuit.CurrentInputs.PhaseC);
                if (circuit.CurrentInputs.Neutral != null) ResetOriginalValues(circuit.CurrentInputs.Neutral);

                if (circuit.VoltageInputs.PhaseA != null) ResetOriginalValues(circuit.VoltageInputs.PhaseA);
                if (circuit.VoltageInputs.PhaseB != null) ResetOriginalValues(circuit.VoltageInputs.PhaseB);
                if (circuit.VoltageInputs.PhaseC != null) ResetOriginalValues(circuit.VoltageInputs.PhaseC);
                if (circuit.VoltageInputs.Neutral != null) ResetOriginalValues(circuit.VoltageInputs.Neutral);
            }
        }

        /// <summary>
        /// Writes the stored values back into the node objects, undoing edits made since Load. The
        /// secondary value is written only when the node has that DOI. Failures are logged and stop
        /// the remaining writes for this node.
        /// </summary>
        private void ResetOriginalValues(tLN source)
        {
            try
            {
                var logNodeName = $"{source.prefix}{source.lnClass}{source.inst}";
                if (originalNamplt.ContainsKey(logNodeName))
                {
                    var originalNameplate = originalNamplt[logNodeName];
                    source.DOI.FirstOrDefault(o => o.name == "NamPlt").DAI.FirstOrDefault(o => o.name == "d").Val[0].Value = originalNameplate;
                }

                if (originalRatio.ContainsKey(logNodeName))
                {
                    var originalRatioValue = originalRatio[logNodeName];
                    source.DOI.FirstOrDefault(o => o.name == "Rat").SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value = originalRatioValue;
                }

                if (originalSecondaryValue.ContainsKey(logNodeName))
                {
                    string doName = source.lnClass == "TCTR" ? "ASecRTG" : "VSecRTG";
                    var originalSecondaryValueValue = originalSecondaryValue[logNodeName];
                    var DOI = source.DOI.FirstOrDefault(o => o.name == doName);
                    if (DOI != null)
                    {
                        DOI.SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value = originalSecondaryValueValue;
                    }
                }

                if (originalCor.ContainsKey(logNodeName))
                {
                    var originalCorValue = originalCor[logNodeName];
                    source.DOI.FirstOrDefault(o => o.name == "Cor").SDI.FirstOrDefault(o => o.name == "setMag").DAI[0].Val[0].Value = originalCorValue;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error reseting original values in the {source.lnClass + source.inst} logical node.", ex);
            }
        }

        private void LoadNominalFrequency()
        {
            nominalFrequency = new NominalFrequency();
            nominalFrequency.Load();
        }

        /// <summary>
        /// Renames PMU prefixes to "P" or "M" followed by the new frequency text and replaces the
        /// old prefix inside non-MSQI reference names. For example, a change from 50 to 60 turns
        /// "P50" into "P60". Any failure is logged and the remaining updates are skipped.
        /// </summary>
        private void UpdatePMUFrequency(decimal oldValue)
        {
            try
            {
                string instance = string.Empty;
                foreach (var circuit in Circuits)
                {
                    foreach (var mes in circuit.Measures)
                    {
                        switch (mes.Type)
                        {
                            case MeasurementsType.PMU_P:
                                {
                                    instance = "P" + NominalFrequencyValue.ToString();
                                    mes.Prefix = instance;
                                    if (mes.LnClass != "MSQI")
                                    {
                                        var pmuData = mes.Data as PMUObject;
                                        pmuData.FrequenceReference = pmuData.FrequenceReference.Replace("P" + oldValue.ToString(), instance);
                                    }
                                    break;
                                }
                            case MeasurementsType.PMU_M:
                                {
                                    instance = "M" + NominalFrequencyValue.ToString();
                                    mes.Prefix = instance;
                                    if (mes.LnClass != "MSQI")
                                    {
                                        var pmuData = mes.Data as PMUObject;
                                        pmuData.FrequenceReference = pmuData.FrequenceReference.Replace("M" + oldValue.ToString(), instance);
                                    }
                                    break;
                                }
                        }
                    }
                }

                // Every occurrence of the old frequency text in each enabled PMU name is replaced,
                // not only the text in the prefix.
                AnalogCircuits.EnabledPMUs = AnalogCircuits.EnabledPMUs.Select(o => o.Replace(oldValue.ToString(), NominalFrequencyValue.ToString())).ToList();
            }
            catch (Exception ex)
            {
                logger.Error<Exception>(string.Format("Unable to update the Nominal Frequency on PMU logical nodes. Reason: {0}.", ex.Message), ex);
            }
        }

        /// <summary>
        /// For example, 3 currents and 0 voltages give "current", 0 and 1 give "voltage", and 3 and
        /// 3 give "complete". No inputs at all also gives "complete".
        /// </summary>
        private string GetCircuitType(int selectedCurrentNumber, int selectedVoltageNumber)
        {
            // check if is current only or voltage only circuit
            if (selectedCurrentNumber > 0 && selectedVoltageNumber == 0)
            {
                return "current";
            }
            if (selectedVoltageNumber > 0 && selectedCurrentNumber == 0)
            {
                return "voltage";
            }

            return "complete";
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Applies the edit in order: queued removals, validation, queued recorder unlinks,
        /// clearing and rebuilding of synthesized channels, then saving. The rebuild relies on
        /// validation having finished, and any exception stops the save before it changes anything
        /// else.
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                foreach (AnalogCircuitObject circuit in circuitsToRemove)
                {
                    // Removals run before validation, so they have already been applied when a
                    // validation error keeps the edit open.
                    analogCircuits.RemoveCircuitReferences(circuit);
                    Recorder.RemoveLinkedMeasure(circuit.Prefix+circuit.LnClass+circuit.Instance.ToString(), RecorderType.DisturbanceRecorder);
                    Recorder.RemoveLinkedMeasure(circuit.Prefix + circuit.LnClass + circuit.Instance.ToString(), RecorderType.ContinuousDisturbance);
                }

                ValidateCircuits();
                ValidateAllRatiosRange();

                foreach (var measure in measurementSourcesToRemove)
                {
                    Recorder.RemoveLinkedMeasure(measure, RecorderType.DisturbanceRecorder);
                    Recorder.RemoveLinkedMeasure(measure, RecorderType.ContinuousDisturbance);
                    TrendRecorder.RemoveLinkedMeasure("1", 0, measure, false);
                }

                // Clear all synthesized channels
                List<tLN> tctrLNs = analogCircuits.GetInputs("TCTR");
                List<tLN> tvtrLNs = analogCircuits.GetInputs("TVTR");
                // Every TCTR and TVTR node is marked not synthesized so that only the Synth
                // placeholders still present below create new synthesized channels.
                ClearSynthesizedChannels(tctrLNs);
                ClearSynthesizedChannels(tvtrLNs);

                // Save the top node and synthesized channels
                int synId = 1;
                int instance = DR60Constants.FIRST_SYNTHESIZED_INSTANCE;
                // Current inputs are saved before voltage inputs for each circuit, in list order.
                // That order decides which group receives each SynId, instance number and slot.
                foreach (var circuit in Circuits)
                {
                    SaveInputs(circuit.CurrentInputs);
                    SaveInputs(circuit.VoltageInputs);
                    SaveSynthesizedChannel(circuit.CurrentInputs, "TCTR", ref instance, ref synId);
                    SaveSynthesizedChannel(circuit.VoltageInputs, "TVTR", ref instance, ref synId);
                }

                nominalFrequency.Save();
                analogCircuits.SaveCircuits(Circuits);

                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                // Exceptions with an empty message are swallowed, so CanChangeType refusals show
                // no second dialog. When the exception carries a ParameterName, focus moves to
                // that field.
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                    if (ex.Data.Contains("ParameterName"))
                    {
                        RaiseSetFocusRequested(ex.Data["ParameterName"].ToString());
                    }
                }
            }
        }

        protected override void CancelClick()
        {
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Langs.Cancel_Edition, false) == MessageBoxResult.Yes)
            {
                // Writes the recorded values back into the shared node objects before switching
                // the list to the snapshot, whose phases point to those same nodes.
                ResetOriginalCircuits();
                Circuits = originalCircuits;
                RaiseEditEnded();
            }
        }
        #endregion
    }
}
