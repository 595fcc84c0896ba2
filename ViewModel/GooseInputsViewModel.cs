/*
 * Backs a dialog for enabling and disabling GOOSE inputs. `Load` fills `Inputs` from a
 * `DigitalChannels` instance, and the user can toggle inputs one at a time or all together. On OK
 * the inputs are validated first. Then the user is asked in turn about every dataset, logic entry,
 * subscription or recorder reference that a disabled input would drop, and declining any question
 * returns with nothing saved. Accepted removals are applied to the active configuration and the
 * inputs are saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using IEC61850.SCL;
using Commands;
using Components.Base.ViewModel;
using Components.GOOSE.Model;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Services;

namespace DR60Configurator.ViewModel
{
    public class GooseInputsViewModel : ControlViewModelBase
    {
        #region Fields

        /// <summary>
        /// `LoadInputs` refills `Inputs` from this object's `GooseInputs`, and `OkClick` validates
        /// and saves the inputs through it.
        /// </summary>
        private DigitalChannels digitalChannels = new DigitalChannels();

        private ICommand selectAllCommand;
        private ICommand deselectAllCommand;
        private ICommand enabledCommand;
        private bool selectAllEnabled;
        private bool deselectAllEnabled;

        #endregion

        #region Public Properties

        public string GooseInputsLabel { get { return Resources.Goose_Inputs; } }

        /// <summary>
        /// Doubling each underscore means a WPF label, which reads a single underscore as an
        /// access-key marker, shows the underscore as text.
        /// </summary>
        public string InputLabel { get { return "GGIO_GOOSE".Replace("_", "__"); } }

        public string NameLabel { get { return Resources.Name; } }

        public string SelectAllLabel { get { return Resources.Select_all; } }

        public string DeselectAllLabel { get { return Resources.Deselect_all; } }

        public string NameToolTip { get { return Common.GetNameWithSpaceToolTip(); } }


        public ICommand SelectAllCommand
        {
            // Built on first access and then cached, so bindings always get the same command
            // instance; the command parameter is ignored.
            get { return selectAllCommand ?? (selectAllCommand = new RelayCommand(param => SelectAll(true))); }
        }

        public ICommand DeselectAllCommand
        {
            get { return deselectAllCommand ?? (deselectAllCommand = new RelayCommand(param => SelectAll(false))); }
        }

        public ICommand EnabledCommand
        {
            // The parameter is forwarded, but `EnabledClick` does not use it.
            get { return enabledCommand ?? (enabledCommand = new RelayCommand(param => EnabledClick(param))); }
        }

        public ObservableCollection<GooseInputObject> Inputs { get; private set; }

        /// <summary>
        /// After `Load` this is true when at least one input is disabled, so "Select all" would
        /// change something.
        /// </summary>
        public bool SelectAllEnabled
        {
            get { return selectAllEnabled; }
            private set
            {
                selectAllEnabled = value;
                RaisePropertyChanged("SelectAllEnabled");
            }
        }

        /// <summary>
        /// After `Load` this is true when at least one input is enabled.
        /// </summary>
        public bool DeselectAllEnabled
        {
            get { return deselectAllEnabled; }
            private set
            {
                deselectAllEnabled = value;
                RaisePropertyChanged("DeselectAllEnabled");
            }
        }

        #endregion

        #region Constructors

        public GooseInputsViewModel()
        {
            Inputs = new ObservableCollection<GooseInputObject>();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Each confirmation is asked before the removals it allows are applied, so saying No to
        /// any question returns before `SaveGooseInputs` runs.
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                // Validation runs before anything is removed; if it throws, the catch below shows
                // the message.
                digitalChannels.ValidateGooseInputs();

                bool datasetSelected = false;
                bool subscriptionSelected = false;
                bool datasetRemoved = false;
                string message = string.Format("{0} {1}\n{2}",
                    Resources.There_is_input_disabled_being_used_in_a_dataset,
                    Resources.Continuing_this_action_datasets_and_control_blocks_linked_will_be_removed,
                    Resources.Would_you_like_to_continue);

                // The logical device is looked up by the instance name "BSE" and may be null; in
                // that case `datasetsToRemove` stays empty.
                tLDevice device = Parameters.ActiveConfiguration.GetLDevice("BSE");
                var disabledInputs = Inputs.Where(o => !o.Enabled).ToList();
                var datasetsToRemove = new List<tDataSet>();

                if (device != null && device.LN0 != null && device.LN0.DataSet != null)
                {
                    // A dataset is chosen when any of its FCDA entries has the prefix "GOOSE" and
                    // a `doName` equal to the `Input` of some disabled input.
                    datasetsToRemove = device.LN0.DataSet.Where(o => o.FCDA.Any(p => p.prefix == "GOOSE" && disabledInputs.Any(q => q.Input == p.doName))).ToList();
                }

                if (datasetsToRemove.Count > 0)
                {
                    // Only the answer is stored here; the datasets themselves are removed near the
                    // end of the method.
                    if (GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
                    {
                        datasetRemoved = true;
                    }
                    else
                    {
                        return;
                    }
                }

                message = string.Format("{0} {1}\n{2}",
                    Resources.There_is_input_disabled_being_used_in_a_logic,
                    Resources.Continuing_this_action_the_logic_linked_will_be_removed,
                    Resources.Would_you_like_to_continue);

                // The logic is copied into a dictionary so entries can be removed and the result
                // saved back in one call.
                var digitalInputsLogic = DigitalInputsLogic.LoadDigitalInputsLogic().ToDictionary(p => p.Key, p => p.Value);
                // Keys are "GOOSE" followed by the input's `Index`, so a disabled input with
                // `Index` 5 matches the key "GOOSE5".
                var logicsToRemove = Inputs.Where(o => digitalInputsLogic.Keys.Contains("GOOSE" + o.Index) && !o.Enabled).ToList();

                List<GooseInputObject> gooseObjectToRemove = new List<GooseInputObject>();
                List<tExtRef> subscriptionToRemove = new List<tExtRef>();

                // Each disabled input that `Goose.GetLinked` maps to an ExtRef is recorded both as
                // the ExtRef and as the input, so the two can be compared with `logicsToRemove`
                // later.
                foreach (var obj in disabledInputs)
                {
                    tExtRef extRef = Goose.GetLinked(device, obj.Index);
                    if (extRef != null)
                    {
                        subscriptionToRemove.Add(extRef);
                        gooseObjectToRemove.Add(obj);
                    }
                }

                // Despite its name, `datasetSelected` drives the logic removal below. If any input
                // whose logic is being removed also has a subscription, accepting this question
                // also counts as accepting the subscription removal, and the separate subscription
                // question is skipped.
                if (logicsToRemove.Count > 0)
                {
                    if (GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
                    {
                        datasetSelected = true;

                        if (logicsToRemove.Intersect(gooseObjectToRemove).Any())
                        {
                            subscriptionSelected = true;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // When `subscriptionSelected` is set, every collected ExtRef is removed, including
                // those for inputs that have no logic entry.
                if (!subscriptionSelected && gooseObjectToRemove.Count > 0)
                {
                    message = string.Format("{0} {1}\n{2}", 
                        Resources.There_are_disabled_inputs_being_used_in_the_GOOSE_Subscription,
                        Resources.Continuing_this_action_the_subscription_will_be_removed,
                        Resources.Would_you_like_to_continue);

                    if (GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
                    {
                        subscriptionSelected = true;
                    }
                    else
                    {
                        return;
                    }
                }

                // The recorder question is only asked when no input is left enabled.
                var inputSelectedInRecorder = Inputs.FirstOrDefault(obj => obj.Enabled);

                if (inputSelectedInRecorder == null)
                {
                    string recorderName = Resources.Disturbance_Recorder;
                    // The event recorder is checked first, and the continuous recorder only when
                    // the event recorder has no link. So `recorderName` names the first recorder
                    // that has a link.
                    bool isLinkedInRecorder = Recorder.MeasureIsLinked("GOOSE", RecorderType.Event);
                    if (!isLinkedInRecorder)
                    {
                        recorderName = Resources.Continuous_Disturbance_Recorder;
                        isLinkedInRecorder = Recorder.MeasureIsLinked("GOOSE", RecorderType.Continuous);
                    }

                    if (isLinkedInRecorder)
                    {
                        // The resource text is used as the format string: argument 0 is the
                        // recorder name, and arguments 1 and 2 are placed after a line break.
                        message = string.Format(Resources.The_GOOSE_Inputs_are_being_used_in_the + "\n{1} {2}", recorderName, Resources.Continuing_this_action_the_reference_will_be_removed_from_recorder, Resources.Would_you_like_to_continue);
                        if (GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.Yes)
                        {
                            // Once accepted, the GOOSE link is removed from both recorder types,
                            // whichever one triggered the question.
                            Recorder.RemoveLinkedMeasure("GOOSE", RecorderType.Event);
                            Recorder.RemoveLinkedMeasure("GOOSE", RecorderType.Continuous);
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                // From here on, all changes apply choices already confirmed above; no more
                // questions are asked.
                if (subscriptionSelected)
                {
                    foreach (tExtRef extref in subscriptionToRemove)
                    {
                        Goose.RemoveExtRefByIntAddr(device, extref);
                    }
                    // This flags the configuration as changed.
                    Parameters.MustSave = true;
                }

                if (datasetSelected)
                {
                    foreach (var obj in logicsToRemove)
                    {
                        // This builds the same key format used when `logicsToRemove` was selected.
                        string gooseName = "GOOSE" + obj.Index;
                        digitalInputsLogic.Remove(gooseName);

                        foreach (var st in Parameters.ActiveStructuredTextConfiguration.Content)
                        {
                            // Remove from ST code
                            if (st.Value.Exists(o => Regex.IsMatch(o, Regex.Escape(gooseName) + @"(?!\d)")))
                            {
                                // Any structured-text line containing the name is removed; a name
                                // followed by another digit, such as "GOOSE10" for "GOOSE1", does not match.
                                st.Value.RemoveAll(o => Regex.IsMatch(o, Regex.Escape(gooseName) + @"(?!\d)"));
                            }
                        }
                    }
                    // The trimmed dictionary is written back once, after every chosen input has
                    // been removed from it.
                    DigitalInputsLogic.SaveDigitalInputsLogic(digitalInputsLogic);
                }

                if (datasetRemoved)
                {
                    // `datasetRemoved` is only set when datasets were found, which requires
                    // `device` and its LN0 to be non-null.
                    if (device.LN0.GSEControl != null)
                    {
                        // GOOSE control blocks are matched by the name of the dataset they
                        // publish.
                        var gseControlToRemove = device.LN0.GSEControl.Where(o => datasetsToRemove.Any(p => p.name == o.datSet)).ToArray();
                        // Communication entries are taken only from the first subnetwork's first
                        // connected access point.
                        var mmsToRemove = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE.ToList();
                        // A GSE entry is dropped when its `cbName` matches a removed control block
                        // and its `ldInst` matches this device's `inst`.
                        mmsToRemove.RemoveAll(o => gseControlToRemove.Any(p => p.name == o.cbName && o.ldInst == device.inst));
                        Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE = mmsToRemove.ToArray();
                        device.LN0.GSEControl = device.LN0.GSEControl.Except(gseControlToRemove).ToArray();
                    }

                    if (device.LN0.ReportControl != null)
                    {
                        var rptControlToRemove = device.LN0.ReportControl.Where(o => datasetsToRemove.Any(p => p.name == o.datSet)).ToArray();
                        // Report control blocks that use a removed dataset are dropped as well.
                        device.LN0.ReportControl = device.LN0.ReportControl.Except(rptControlToRemove).ToArray();
                    }

                    // The datasets are removed last, after the control blocks that referred to
                    // them.
                    device.LN0.DataSet = device.LN0.DataSet.Except(datasetsToRemove).ToArray();
                }

                digitalChannels.SaveGooseInputs();
                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                // If the exception carries a "ParameterName" entry, focus is moved to that field
                // so the user can correct it.
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                if (ex.Data.Contains("ParameterName"))
                {
                    RaiseSetFocusRequested(ex.Data["ParameterName"].ToString());
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Inputs are reloaded from `DigitalChannels` first, so any unsaved per-row toggles are
        /// discarded before every input is set to `select`.
        /// </summary>
        private void SelectAll(bool select)
        {
            LoadInputs();

            foreach (GooseInputObject obj in Inputs)
            {
                obj.Enabled = select;
            }

            // After "Select all" only "Deselect all" stays active, and the reverse after "Deselect
            // all".
            SelectAllEnabled = !select;
            DeselectAllEnabled = select;

            RaisePropertiesChanged();
        }

        /// <summary>
        /// A single toggle turns both buttons on without checking the inputs, since either bulk
        /// action may now change something.
        /// </summary>
        private void EnabledClick(object param)
        {
            SelectAllEnabled = DeselectAllEnabled = true;
            RaisePropertyChanged("SelectAllEnabled");
            RaisePropertyChanged("DeselectAllEnabled");
        }

        /// <summary>
        /// Call this when the dialog opens to fill `Inputs` and set the starting state of both
        /// buttons.
        /// </summary>
        public void Load()
        {
            LoadInputs();

            SelectAllEnabled = Inputs.Any(obj => !obj.Enabled);
            DeselectAllEnabled = Inputs.Any(obj => obj.Enabled);

            RaisePropertiesChanged();
        }

        /// <summary>
        /// The collection is cleared and refilled rather than replaced, so views bound to `Inputs`
        /// keep the same instance.
        /// </summary>
        private void LoadInputs()
        {
            digitalChannels.LoadGooseInputs();
            Inputs.Clear();

            foreach (GooseInputObject item in digitalChannels.GooseInputs)
            {
                Inputs.Add(item);
            }
        }

        /// <summary>
        /// Sends change notifications for every property whose value may depend on the reloaded
        /// inputs.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged("NameToolTip");
            RaisePropertyChanged("Inputs");
            RaisePropertyChanged("SelectAllEnabled");
            RaisePropertyChanged("DeselectAllEnabled");
        }

        #endregion
    }
}
