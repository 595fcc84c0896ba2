/*
 * Builds a checkable tree of measurement references for one recorder and lets the user choose
 * which of them go into a caller-supplied list of selected measures, capped at 128. The
 * constructor picks a loader by recorder type. DR60 and QR40 get analog circuits, transducer
 * channels and binary I/O; TR40 gets statistics circuits and transducers. Each leaf holds
 * reference strings of the form "@ld/ln.measure" or "@ld/measure" and starts checked when any of
 * them is already in MeasuresList. Mediator messages keep counterMeasures in step with check
 * changes, and OkClick rewrites MeasuresList in place from the checked leaves.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Model.IEC61850;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using Services;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// View model for one selection dialog; MeasuresList is the caller's own list object and is
    /// only modified when OK succeeds.
    /// </summary>
    public class MeasuresSettingViewModel : ControlViewModelBase
    {
        #region Properties

        #region Public Properties

        public string Title
        {
            get
            {
                // Localized prefix and recorder label joined with " - ", so a label "R1" gives
                // "<Select_Measures text> - R1".
                return string.Format("{0} - {1}", DR60Configurator.Util.Properties.Resources.Select_Measures, RecorderLabel);
            }
        }

        public string AvailableMeasuresLabel
        {
            get
            {
                return DR60Configurator.Util.Properties.Resources.Available_Measures + ":";
            }
        }

        public string AvailableMeasures
        {
            get
            {
                // Remaining capacity out of 128, e.g. 30 selected strings gives "98"; an incoming
                // list longer than 128 makes the text negative.
                return string.Format("{0}", (128 - counterMeasures));
            }
        }

        public List<MeasuresHierarchicalObjectViewModel> TreeItems
        {
            get
            {
                return treeItems;
            }
            set
            {
                // Notifies only when a different list reference is assigned.
                if (value != treeItems)
                {
                    treeItems = value;

                    RaisePropertyChanged(nameof(TreeItems));
                }
            }
        }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Top-level group nodes shown in the view; the hidden root built by the loaders is not
        /// part of it.
        /// </summary>
        private List<MeasuresHierarchicalObjectViewModel> treeItems;
        /// <summary>
        /// Top-level list saved right after loading, assigned back to treeItems on cancel.
        /// </summary>
        private List<MeasuresHierarchicalObjectViewModel> backupItems;
        private string RecorderLabel;
        /// <summary>
        /// Count of selected measure strings; starts at MeasuresList.Count and moves by each leaf's
        /// NumberOfMeasures as leaves are checked or unchecked.
        /// </summary>
        private int counterMeasures;
        /// <summary>
        /// Set when a check was refused for passing 128; cleared by the next UncheckedItem message
        /// through CheckedItem.
        /// </summary>
        private bool measureIsExceeded;
        /// <summary>
        /// Read by CreateChild to set each leaf's initial Enabled state, and cleared and refilled
        /// by OkClick.
        /// </summary>
        public List<string> MeasuresList;

        #endregion Private Properties

        #endregion Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// MeasuresList must be assigned before LoadData, because CreateChild reads it to decide
        /// which leaves start checked; LoadData in turn sets TreeItems, which the following lines
        /// read.
        /// </summary>
        public MeasuresSettingViewModel(string recorderLabel, List<string> measuresList, RecorderType recorderType)
        {
            RecorderLabel = recorderLabel;
            MeasuresList = measuresList;

            LoadData(recorderType);

            List<MeasuresHierarchicalObject> items = new List<MeasuresHierarchicalObject>(TreeItems.Select(t => t.Data));

            // The new list holds the same node references, so only the top-level list itself is
            // restored on cancel, not the nodes' checked states.
            backupItems = new List<MeasuresHierarchicalObjectViewModel>(treeItems);

            // Counts strings, not leaves, matching how UpdateCounterMeasures adds and removes
            // NumberOfMeasures.
            counterMeasures = MeasuresList.Count();

            //Register to mediator
            //Update counter measures
            Mediator.Register(ViewModelMessages.CheckedItem, (s) => { UpdateCounterMeasures(s); }, true);
            // Both payloads are expected as object[] { bool, MeasuresHierarchicalObject };
            // UpdateCounterMeasures and CheckedItem cast them that way.
            Mediator.Register(ViewModelMessages.UncheckedItem, (s) => { CheckedItem(s); }, true);
        }

        #endregion Public Methods

        #region Private Methods

        private void LoadData(RecorderType recorderType)
        {
            // Any other RecorderType loads nothing and leaves TreeItems unset.
            switch (recorderType)
            {
                case RecorderType.DR60:
                case RecorderType.QR40:
                    LoadAnalogData();
                    break;
                case RecorderType.TR40:
                    LoadStatisticsData();
                    break;
            }
        }

        /// <summary>
        /// Builds root, then "circuits" group, then one node per circuit, then one leaf per
        /// measurement data object; a second "transducers" group has one leaf per transducer. Only
        /// the root's children become TreeItems.
        /// </summary>
        private void LoadStatisticsData()
        {
            var tree = new MeasuresHierarchicalObject();

            tree.Enabled = false;
            tree.Children = new List<MeasuresHierarchicalObject>();

            // Logical device name written into every statistics reference, e.g. "@TRE/...".
            var device = "TRE";

            // Create children
            var parent = new MeasuresHierarchicalObject
            {
                Text = DR60Configurator.Util.Properties.Resources.Statistics_Circuits,
                CanChanged = true,
                Enabled = false,
                Children = new List<MeasuresHierarchicalObject>()
            };

            var circuits = DR60Configurator.Model.Statistics.GetStatisticsCircuits();

            // The group is attached to the tree only when circuits exist, but it still receives
            // and counts the children built below.
            if (circuits.Count > 0)
            {
                tree.Children.Add(parent);
            }

            var analogCircuits = new AnalogCircuits();

            var noNeutralCurCircuits = analogCircuits.GetNoNeutralCurCircuitsNames();

            var noNeutralVolCircuits = analogCircuits.GetNoNeutralVolCircuitsNames();

            foreach (StatisticsBaseLN circuit in circuits)
            {
                // Circuit identity is the plain concatenation of prefix, class and instance; the
                // neutral filters below match on its ending.
                var source = circuit.lnPrefix + circuit.lnClass + circuit.lnInst;

                var circuitChild = CreateChild(parent, source, DR60Constants.ParentType.STATISTICS_CIRCUIT);

                foreach (var doData in circuit.GetDOMeasurementList())
                {
                    // Each data attribute's full name becomes "@TRE/<fullName>".
                    var measures = doData.GetDAIMeasurementList().Select(o => string.Format("@{0}/{1}", device, o.fullName)).ToList();

                    // For circuits whose source ends with a no-neutral-current name, every data
                    // object except PhV loses strings containing "neut". The voltage check below
                    // does the same except for "A", so a circuit in both lists loses them
                    // everywhere.
                    if (noNeutralCurCircuits.Any(p => source.EndsWith(p)) && doData.name != "PhV")
                    {
                        measures = measures.Where(p => !p.Contains("neut")).ToList();
                    }

                    if (noNeutralVolCircuits.Any(p => source.EndsWith(p)) && doData.name != "A")
                    {
                        measures = measures.Where(p => !p.Contains("neut")).ToList();
                    }

                    CreateChild(circuitChild, doData.name, DR60Constants.ParentType.STATISTICS_CIRCUIT, measures);
                }

                // Must follow the inner loop, because the circuit node's total is the sum of the
                // data-object leaves already attached to it.
                UpdateNumberOfMeasures(circuitChild);
            }

            var parentTransducer = new MeasuresHierarchicalObject
            {
                Text = DR60Configurator.Util.Properties.Resources.Statistics_Transducers,
                CanChanged = true,
                Enabled = false,
                Children = new List<MeasuresHierarchicalObject>()
            };

            var transducers = DR60Configurator.Model.Statistics.GetStatisticsTransducers();

            if (transducers.Count > 0)
            {
                tree.Children.Add(parentTransducer);
            }

            foreach (var transducer in transducers)
            {
                var source = transducer.lnPrefix + transducer.lnClass + transducer.lnInst;

                // One leaf per transducer with a single reference; unless source contains the MMXU
                // or MMXN class names, it becomes "@TRE/<source>.GenMv.mag.f".
                CreateChild(parentTransducer, source, DR60Constants.ParentType.STATISTICS_TRANSDUCER, 
                    UpdateMeasuresList(new List<string>() { "GenMv.mag.f" }, source, device));
            }

            // Group totals are summed after every circuit node holds its own total, so they add up
            // all leaf counts two levels down.
            UpdateNumberOfMeasures(parent);

            UpdateNumberOfMeasures(parentTransducer);

            // Wrapping the root and taking its children keeps the root itself out of the view.
            TreeItems = new MeasuresHierarchicalObjectViewModel(tree).Children;

            // Expands only the top-level groups, because recursive is false.
            ExpandOrCollapseItems(TreeItems, true, false);
        }

        /// <summary>
        /// Builds up to three top-level groups under a hidden root: analog circuits, enabled
        /// transducer channels, and binary I/O.
        /// </summary>
        private void LoadAnalogData()
        {
            var tree = new MeasuresHierarchicalObject();
            tree.Enabled = false;
            tree.Children = new List<MeasuresHierarchicalObject>();
            // Create analogs children
            var parent = new MeasuresHierarchicalObject
            {
                Text = DR60Configurator.Util.Properties.Resources.Analog_Circuits,
                CanChanged = true,
                Enabled = false,
                Children = new List<MeasuresHierarchicalObject>()
            };

            var analogCircuits = new AnalogCircuits();

            var circuits = analogCircuits.LoadCircuits();

            if (circuits.Count > 0)
            {
                tree.Children.Add(parent);
            }

            foreach (AnalogCircuitObject circuit in circuits)
            {
                var measures = new Dictionary<MeasuresType, List<string>>();

                // Three-phase meters get a third "Others" list; single-phase current and voltage
                // circuits get only Fundamental and Basic.
                var isThreePhaseMeter = circuit.LnClass == DR60Constants.LN_MMXU;

                var source = circuit.Prefix + circuit.LnClass + circuit.Instance;

                // Circuit types other than "current" and "voltage" use the complete name lists and
                // always get an Others list.
                switch (circuit.Type)
                {
                    case "current":
                        if (isThreePhaseMeter)
                        {
                            measures.Add(MeasuresType.CompFund, UpdateMeasuresList(
                                Model.Measures.CurrentThreePhaseFundamentalNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompBasic, UpdateMeasuresList(
                                Model.Measures.CurrentThreePhaseBasicNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompOthers, UpdateMeasuresList(
                                Model.Measures.CurrentThreePhaseOthersNames, source, DR60Constants.LD_MET));
                        }
                        else
                        {
                            measures.Add(MeasuresType.CompFund, UpdateMeasuresList(
                                Model.Measures.CurrentSinglePhaseFundamentalNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompBasic, UpdateMeasuresList(
                                Model.Measures.CurrentSinglePhaseBasicNames, source, DR60Constants.LD_MET));
                        }
                        break;

                    case "voltage":
                        if (isThreePhaseMeter)
                        {
                            measures.Add(MeasuresType.CompFund, UpdateMeasuresList(
                                Model.Measures.VoltageThreePhaseFundamentalNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompBasic, UpdateMeasuresList(
                                Model.Measures.VoltageThreePhaseBasicNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompOthers, UpdateMeasuresList(
                                Model.Measures.VoltageThreePhaseOthersNames, source, DR60Constants.LD_MET));
                        }
                        else
                        {
                            measures.Add(MeasuresType.CompFund, UpdateMeasuresList(
                                Model.Measures.VoltageSinglePhaseFundamentalNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompBasic, UpdateMeasuresList(
                                Model.Measures.VoltageSinglePhaseBasicNames, source, DR60Constants.LD_MET));
                        }
                        break;

                    default:
                        if (isThreePhaseMeter)
                        {
                            measures.Add(MeasuresType.CompFund, UpdateMeasuresList(
                                Model.Measures.CompleteThreePhaseFundamentalNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompBasic, UpdateMeasuresList(
                                Model.Measures.CompleteThreePhaseBasicNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompOthers, UpdateMeasuresList(
                                Model.Measures.CompleteThreePhaseOthersNames, source, DR60Constants.LD_MET));
                        }
                        else
                        {
                            measures.Add(MeasuresType.CompFund, UpdateMeasuresList(Model.Measures.CompleteSinglePhaseFundamentalNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompBasic, UpdateMeasuresList(Model.Measures.CompleteSinglePhaseBasicNames, source, DR60Constants.LD_MET));

                            measures.Add(MeasuresType.CompOthers, UpdateMeasuresList(Model.Measures.CompleteSinglePhaseOthersNames, source, DR60Constants.LD_MET));
                        }
                        break;
                }

                // Only three-phase meters are filtered, and every three-phase branch above adds
                // CompOthers, so indexing all three keys cannot fail here. Basic loses only THD
                // neutral strings, because it is filtered on "ThdA.neut".
                if (isThreePhaseMeter && circuit.CurrentInputs != null && circuit.CurrentInputs.Neutral == null)
                {
                    measures[MeasuresType.CompFund] = measures[MeasuresType.CompFund].Where(p => !p.Contains("A.neut")).ToList();

                    measures[MeasuresType.CompBasic] = measures[MeasuresType.CompBasic].Where(p => !p.Contains("ThdA.neut")).ToList();

                    measures[MeasuresType.CompOthers] = measures[MeasuresType.CompOthers].Where(p => !p.Contains("A.neut")).ToList();
                }

                // Same as the current filter, for missing voltage neutrals; both filters can apply
                // to one circuit.
                if (isThreePhaseMeter && circuit.VoltageInputs != null && circuit.VoltageInputs.Neutral == null)
                {
                    measures[MeasuresType.CompFund] = measures[MeasuresType.CompFund].Where(p => !p.Contains("PhV.neut")).ToList();

                    measures[MeasuresType.CompBasic] = measures[MeasuresType.CompBasic].Where(p => !p.Contains("ThdPhV.neut")).ToList();

                    measures[MeasuresType.CompOthers] = measures[MeasuresType.CompOthers].Where(p => !p.Contains("PhV.neut")).ToList();
                }

                // Create children
                var childParent = CreateChild(parent, source, DR60Constants.ParentType.GENERAL);

                CreateChild(childParent, DR60Configurator.Util.Properties.Resources.Fundamental, DR60Constants.ParentType.ANALOG_CIRCUIT, measures[MeasuresType.CompFund]);

                CreateChild(childParent, DR60Configurator.Util.Properties.Resources.Basic, DR60Constants.ParentType.ANALOG_CIRCUIT, measures[MeasuresType.CompBasic]);

                // Present only for three-phase meters or for types other than current and voltage.
                if (measures.Keys.Contains(MeasuresType.CompOthers))
                {
                    CreateChild(childParent, DR60Configurator.Util.Properties.Resources.Others, DR60Constants.ParentType.ANALOG_CIRCUIT, measures[MeasuresType.CompOthers]);
                }

                UpdateNumberOfMeasures(childParent);
            }

            // Run once after all circuits, when each circuit node already holds its total.
            UpdateNumberOfMeasures(parent);

            // Load transducer channels
            var transducerChannels = DR60Constants.ACTIVE_TRANSDUCER_INPUTS;

            // The group appears only if transducer inputs are configured and at least one loaded
            // channel is enabled; the parent variable is reused for this new group.
            if (transducerChannels > 0)
            {
                var transducers = new TransducerChannels();

                transducers.Load();

                var enabledTransducerChannels = transducers.Channels.Where(o => o.Enabled).ToList();

                if (enabledTransducerChannels.Count > 0)
                {
                    parent = new MeasuresHierarchicalObject
                    {
                        Text = DR60Configurator.Util.Properties.Resources.Transducer_Channels,
                        CanChanged = true,
                        Enabled = false,
                        Children = new List<MeasuresHierarchicalObject>()
                    };

                    tree.Children.Add(parent);

                    foreach (TransducerChannelObject channel in enabledTransducerChannels)
                    {
                        var channelName = channel.Prefix + channel.Input + channel.Inst;

                        // Leaf name is prefix, input and instance; its single reference is
                        // GenSv.instMag.f under the LD_MET device.
                        CreateChild(parent, channelName, DR60Constants.ParentType.TRANSDUCER_CHANNEL,
                            UpdateMeasuresList(new List<string>() { "GenSv.instMag.f" }, channelName, DR60Constants.LD_MET));
                    }

                    UpdateNumberOfMeasures(parent);
                }
            }

            // Load Binary inputs and outputs
            var hasGooseInputs = DigitalChannels.ExistsGooseInputs();

            // The group appears if any of its three leaves will exist.
            if (hasGooseInputs || DR60Constants.ACTIVE_BINARY_INPUTS > 0 || DR60Constants.ACTIVE_BINARY_OUTPUTS > 0)
            {
                parent = new MeasuresHierarchicalObject
                {
                    Text = DR60Configurator.Util.Properties.Resources.Binary_I_O,
                    CanChanged = true,
                    Enabled = false,
                    Children = new List<MeasuresHierarchicalObject>()
                };

                tree.Children.Add(parent);

                if (hasGooseInputs)
                {
                    // With LD_DIG, UpdateMeasuresList ignores source, so an empty string is passed
                    // and the reference is "@<LD_DIG>/<name>".
                    CreateChild(parent, DR60Configurator.Util.Properties.Resources.Goose_Inputs, DR60Constants.ParentType.GOOSE,
                        UpdateMeasuresList(new List<string>() { Model.Measures.GooseInputsName }, string.Empty, DR60Constants.LD_DIG));
                }

                if (DR60Constants.ACTIVE_BINARY_INPUTS > 0)
                {
                    CreateChild(parent, DR60Configurator.Util.Properties.Resources.Binary_Inputs, DR60Constants.ParentType.DIGITAL,
                        UpdateMeasuresList(new List<string>() { Model.Measures.BinaryInputsName }, string.Empty, DR60Constants.LD_DIG));
                }

                if (DR60Constants.ACTIVE_BINARY_OUTPUTS > 0)
                {
                    CreateChild(parent, DR60Configurator.Util.Properties.Resources.Binary_Outputs, DR60Constants.ParentType.OUTPUT,
                        UpdateMeasuresList(new List<string>() { Model.Measures.BinaryOutputsName }, string.Empty, DR60Constants.LD_DIG));
                }

                // Totals the one to three binary leaves added above.
                UpdateNumberOfMeasures(parent);
            }

            TreeItems = new MeasuresHierarchicalObjectViewModel(tree).Children;

            ExpandOrCollapseItems(TreeItems, true, false);
        }

        /// <summary>
        /// Adds onto the node's current total instead of resetting it, so each node must be summed
        /// once, after all its children exist.
        /// </summary>
        private void UpdateNumberOfMeasures(MeasuresHierarchicalObject parent)
        {
            foreach (MeasuresHierarchicalObject child in parent.Children)
            {
                parent.NumberOfMeasures += child.NumberOfMeasures;
            }
        }

        private List<string> UpdateMeasuresList(List<string> measures, string source, string ldInst)
        {
            var newList = new List<string>();
            var pos = string.Empty;

            foreach (var measure in measures)
            {
                if (ldInst == DR60Constants.LD_DIG)
                {
                    newList.Add(string.Format("@{0}/{1}", ldInst, measure));
                }
                else
                {
                    // Reset for each name so one name's swap does not carry over to the next.
                    pos = source;

                    if (source.Contains(DR60Constants.LN_MMXU))
                    {
                        if (measure.Contains(DR60Constants.DOI_SeqA) || measure.Contains(DR60Constants.DOI_SeqV))
                        {
                            pos = source.Replace(DR60Constants.LN_MMXU, DR60Constants.LN_MSQI);
                        }
                        else if (measure.Contains(DR60Constants.DOI_ThdA) || measure.Contains(DR60Constants.DOI_ThdPhV))
                        {
                            pos = source.Replace(DR60Constants.LN_MMXU, DR60Constants.LN_MHAI);
                        }
                    }

                    // The MMXN swap is tried only if the MMXU step left pos unchanged.
                    if (pos == source && source.Contains(DR60Constants.LN_MMXN))
                    {
                        if (measure.Contains(DR60Constants.DOI_ThdAmp) || measure.Contains(DR60Constants.DOI_ThdVol))
                        {
                            pos = source.Replace(DR60Constants.LN_MMXN, DR60Constants.LN_MHAN);
                        }
                    }

                    newList.Add(string.Format("@{0}/{1}.{2}", ldInst, pos, measure));
                }
            }

            return newList;
        }

        /// <summary>
        /// Appends a node to parent and links it back. It starts checked if any of its references
        /// is already in MeasuresList. With null measures it is unchecked with count 0, which is
        /// how group nodes are made.
        /// </summary>
        private MeasuresHierarchicalObject CreateChild(MeasuresHierarchicalObject parent, string name, string type, List<string> measures = null)
        {
            var child = new MeasuresHierarchicalObject
            {
                Text = name,
                Type = type,
                CanChanged = true,
                Enabled = measures == null ? false : measures.Any(p => MeasuresList.FirstOrDefault(o => o == p) != null),
                Children = new List<MeasuresHierarchicalObject>(),
                Parent = parent,
                Measures = measures,
                NumberOfMeasures = measures != null ? measures.Count : 0
            };

            parent.Children.Add(child);

            return child;
        }

        /// <summary>
        /// Depth-first walk: nodes with children recurse, and leaves with Enabled true add all
        /// their references. Leaves with null or false Enabled add nothing. A reference present in
        /// two checked leaves is added twice.
        /// </summary>
        private void SaveData(List<MeasuresHierarchicalObject> items, ref List<string> newList)
        {
            foreach (var item in items)
            {
                if (item.Children.Count > 0)
                {
                    SaveData(item.Children, ref newList);
                }
                else if (item.Enabled != null)
                {
                    if (item.Enabled.Value)
                    {
                        foreach (var measure in item.Measures)
                        {
                            newList.Add(measure);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Select is lazy, so the trailing ToList is what actually runs the lambda and sets
        /// IsExpanded; without it nothing would change.
        /// </summary>
        private static void ExpandOrCollapseItems(IEnumerable<MeasuresHierarchicalObjectViewModel> items, bool expanded,
            bool recursive = true)
        {
            items.Select(
                    c =>
                    {
                        c.IsExpanded = expanded;

                        // With recursive true, every descendant gets the same state.
                        if (c.HasItems && recursive)
                        {   // expand all the way down //
                            ExpandOrCollapseItems(c.Children, expanded, recursive);
                        }

                        return c;
                    })
                    .ToList();
        }
                
        /// <summary>
        /// Handles CheckedItem messages. If checking would push the total past 128, the first call
        /// marks the refusal, locks the node, shows an error and returns without changing the
        /// counter. Otherwise it recurses into children with showMessage false, so the limit is
        /// tested only once for the whole subtree. Leaves move the counter only when their current
        /// state differs from the requested one. For example, with the counter at 125, checking an
        /// unchecked 3-measure leaf makes it 128 and AvailableMeasures "0"; at 126 it gives 129 and
        /// is refused.
        /// </summary>
        private void UpdateCounterMeasures(object obj, bool showMessage = true)
        {
            var parameters = (object[])obj;

            var enabled = (bool)parameters[0];

            var data = (MeasuresHierarchicalObject)parameters[1];

            // Unchecking never hits the limit, because enabled is false.
            if (enabled && (counterMeasures + GetMeasuresToAdd(data)) > 128 && showMessage && !measureIsExceeded)
            {
                measureIsExceeded = true;

                data.CanChanged = false;

                GetService<IMessageBoxService>().ShowErrorMessage(DR60Configurator.Util.Properties.Resources.Max_number_of_selected_measures_has_been_exceeded);

                return;
            }
            else if (data.Children.Count > 0)
            {
                foreach (var child in data.Children)
                {
                    UpdateCounterMeasures(new object[] { enabled, child }, false);
                }
            }
            else if (data.Enabled != null)
            {
                // Enabled here is the leaf's state before the change; already matching leaves
                // inside a checked group are skipped, so they are not counted twice.
                if (data.Enabled.Value != enabled)
                {
                    if (data.Enabled.Value)
                    {
                        counterMeasures -= data.NumberOfMeasures;
                    }
                    else
                    {
                        counterMeasures += data.NumberOfMeasures;
                    }
                }
            }


            RaisePropertyChanged(nameof(AvailableMeasures));
        }

        /// <summary>
        /// Counts only strings that checking would add: leaves currently unchecked contribute their
        /// NumberOfMeasures, while checked or null leaves contribute 0. For example, leaves of 3
        /// (unchecked) and 2 (checked) give 3.
        /// </summary>
        private int GetMeasuresToAdd(MeasuresHierarchicalObject data)
        {
            if (data.Children.Count > 0)
            {
                return data.Children.Sum(c => GetMeasuresToAdd(c));
            }

            return data.Enabled != null && !data.Enabled.Value ? data.NumberOfMeasures : 0;
        }

        // When counter measures is exceeded in UpdateCounterMeasures
        private void CheckedItem(object obj)
        {
            // Re-allows changes on the node carried by this message; the flag is cleared in every
            // case.
            if (measureIsExceeded)
            {
                var parameters = (object[])obj;

                var enabled = (bool)parameters[0];

                var data = (MeasuresHierarchicalObject)parameters[1];

                data.CanChanged = true;
            }

            measureIsExceeded = false;
        }

        /// <summary>
        /// Rewrites the caller's list object in place, so the caller sees the new selection through
        /// its own reference.
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                var items = new List<MeasuresHierarchicalObject>(TreeItems.Select(t => t.Data));

                MeasuresList.Clear();

                // Releases the capacity left after Clear before refilling.
                MeasuresList.TrimExcess();

                foreach (var item in items)
                {
                    // Top-level groups without children contribute nothing.
                    if (item.Children.Count > 0)
                    {
                        SaveData(item.Children, ref MeasuresList);
                    }
                }

                RaiseEditEnded();

                RaiseCloseRequested();
            }
            catch (Exception e)
            {
                // On an exception the dialog stays open, and MeasuresList keeps whatever was added
                // before the failure.
                GetService<IMessageBoxService>().ShowErrorMessage(e.Message);
            }
        }
        
        protected override void CancelClick()
        {
            // An empty tree closes without asking; otherwise it closes only on a Yes answer.
            if (TreeItems.Count == 0 || GetService<IMessageBoxService>().
                ShowQuestionMessage(DR60Configurator.Util.Properties.Resources.Cancel_Edition, false) == MessageBoxResult.Yes)
            {
                // Assigns the field directly; MeasuresList is not touched, so the caller's list
                // keeps its original contents.
                treeItems = backupItems;

                RaiseEditEnded();

                RaiseCloseRequested();
            }
        }

        #endregion Private Methods

        #endregion Methods
    }
}
