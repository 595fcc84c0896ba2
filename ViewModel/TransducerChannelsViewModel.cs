/*
 * Lists the transducer channels as rows with an enabled flag, plus select-all and deselect-all
 * commands whose availability follows the flags. Load must run before the view is usable, because
 * the constructor leaves the rows empty and the channel model unloaded. On OK, each disabled
 * channel is checked for linked thresholds and recorder references, and the user is asked at most
 * once per kind. After confirmation, the matching RADR logical nodes and recorder links are
 * removed, and the channels are validated and saved.
 */
using Components.Base.ViewModel;
using Components.IEC61850.Util;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Commands;
using Properties = DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TransducerChannelsViewModel : ControlViewModelBase
    {
        public string InputLabel => Properties.Resources.Input;
        public string NameLabel => Properties.Resources.Name;
        public string ScaleFactorLabel => Properties.Resources.Scale_Factor;
        public string OffsetLabel => Properties.Resources.Offset;
        public string UnitLabel => Properties.Resources.Unit;

        public string SelectAllLabel => Properties.Resources.Select_all;
        public string DeselectAllLabel => Properties.Resources.Deselect_all;
        /// <summary>
        /// Created once on first access and reused afterwards.
        /// </summary>
        ICommand selectAllCommand;
        public ICommand SelectAllCommand
        {
            get
            {
                return selectAllCommand ?? (selectAllCommand = new RelayCommand(
                                             (param) =>
                                             {
                                                 SelectAll(true);
                                             }));
            }
        }

        ICommand deselectAllCommand;
        public ICommand DeselectAllCommand
        {
            get
            {
                return deselectAllCommand ?? (deselectAllCommand = new RelayCommand(
                                             (param) =>
                                             {
                                                 SelectAll(false);
                                             }));
            }
        }

        /// <summary>
        /// Raised when a single row's flag changes. Both buttons are then enabled, because the
        /// mixed state is not recomputed here; the parameter is ignored.
        /// </summary>
        private ICommand enabledCommand;

        public ICommand EnabledCommand
        {
            get
            {
                return enabledCommand ?? (enabledCommand = new RelayCommand(
                                             (param) =>
                                             {
                                                 EnabledClick(param);
                                             }));
            }
        }

        public bool SelectAllEnabled { get; private set; }
        public bool DeselectAllEnabled { get; private set; }

        private TransducerChannels transducerChannels = new TransducerChannels();

        /// <summary>
        /// LoadInputs replaces this collection, so the view sees new rows only after the "Rows"
        /// change notification.
        /// </summary>
        public ObservableCollection<RowTransducerViewModel> Rows { get; private set; }

        private ObservableCollection<RowTransducerViewModel> rows = new ObservableCollection<RowTransducerViewModel>();

        /// <summary>
        /// Filled by VerifyChannelsToUnlinked and read by OkClick within the same click.
        /// </summary>
        private List<TransducerChannelObject> inputsToRemove = new List<TransducerChannelObject>();

        public TransducerChannelsViewModel()
        {

            SelectAllEnabled = false;

            DeselectAllEnabled = false;

            Rows = new ObservableCollection<RowTransducerViewModel>();

        }

        /// <summary>
        /// Sets every channel's flag and then rebuilds the rows from the channels. Afterwards only
        /// the opposite button is enabled: after selecting all, only Deselect all is available.
        /// </summary>
        private void SelectAll(bool select)
        {
            foreach (TransducerChannelObject channel in transducerChannels.Channels)
            {
                channel.Enabled = select;
            }

            LoadInputs();

            SelectAllEnabled = !select;

            DeselectAllEnabled = select;

            RaisePropertiesChanged();
        }

        private void EnabledClick(object param)
        {
            SelectAllEnabled = DeselectAllEnabled = true;

            RaisePropertyChanged("SelectAllEnabled");

            RaisePropertyChanged("DeselectAllEnabled");
        }

        /// <summary>
        /// Builds a new model each call, so unsaved flag changes are discarded. Select all is
        /// enabled when any channel is off, and Deselect all when any channel is on.
        /// </summary>
        public void Load()
        {

            transducerChannels = new TransducerChannels();

            transducerChannels.Load();

            LoadInputs();

            var unselected = transducerChannels.Channels.Find(o => !o.Enabled);

            SelectAllEnabled = unselected != null;

            var selected = transducerChannels.Channels.Find(o => o.Enabled);

            DeselectAllEnabled = selected != null;

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Callers must raise the Rows change afterwards, because the bound view still holds the
        /// cleared old collection.
        /// </summary>
        private void LoadInputs()
        {

            Rows.Clear();

            Rows = new ObservableCollection<RowTransducerViewModel>();

            foreach (TransducerChannelObject channel in transducerChannels.Channels)
            {

                Rows.Add(new RowTransducerViewModel(channel));

            }
        }

        /// <summary>
        /// Checks the fault recorder first, then the continuous recorder with the GenSv.instMag.f
        /// signal, then the trend recorder with GenMv.mag.f. recorder holds the name of the last
        /// recorder checked, so when nothing is linked it names the trend recorder.
        /// </summary>
        private bool InputIsLinkedToRecorder(TransducerChannelObject channel, ref string recorder)
        {
            string signal = $"{channel.Prefix}{channel.Input}{channel.Inst}.GenSv.instMag.f";
            recorder = Properties.Resources.Disturbance_Recorder;
            bool isLinked = Recorder.MeasureIsLinked(signal, RecorderType.Fault);

            if (!isLinked)
            {
                recorder = Properties.Resources.Continuous_Disturbance_Recorder;
                isLinked = Recorder.MeasureIsLinked(signal, RecorderType.Continuous);
            }

            if (!isLinked)
            {
                signal = $"{channel.Prefix}{channel.Input}{channel.Inst}.GenMv.mag.f";
                recorder = Properties.Resources.Trend_Recorder;
                isLinked = TrendRecorder.MeasureIsLinked("1", 0, signal);
            }

            return isLinked;
        }

        /// <summary>
        /// Returns false as soon as the user declines a question. After a Yes, later channels of
        /// the same kind are added without asking again. The recorder question is asked only when
        /// the threshold question, if one was asked, was accepted.
        /// </summary>
        private bool VerifyChannelsToUnlinked()
        {
            bool showQuestionToDeleteThresholds = false;
            bool showQuestionToDeleteFromRecorders = false;

            inputsToRemove = new List<TransducerChannelObject>();

            foreach (TransducerChannelObject channel in transducerChannels.Channels.Where(o => !o.Enabled))
            {
                bool result = true;
                // Only the count is used, to decide whether the threshold question is needed.
                var aantares = Thresholds.GetRADRListAssociated(channel.Input, channel.Inst);
                if (aantares.Count > 0 && !showQuestionToDeleteThresholds)
                {
                    string messageToShow = $"{Properties.Resources.All_linked_thresholds_to_unselected_inputs_will_be_removed}\n{Properties.Resources.Would_you_like_to_continue}";
                    result = GetService<Services.IMessageBoxService>().ShowQuestionMessage(messageToShow) == Services.MessageBoxResult.Yes;
                    showQuestionToDeleteThresholds = true;
                }
                
                string recorder = string.Empty;

                if (result && InputIsLinkedToRecorder(channel, ref recorder) && !showQuestionToDeleteFromRecorders)
                {
                    string messageToShow = $"{string.Format(Properties.Resources.There_is_unselected_input_linked_to_the, recorder)}\n{Properties.Resources.Continuing_this_action_the_reference_will_be_removed_from_recorder} {Properties.Resources.Would_you_like_to_continue}";
                    result = GetService<Services.IMessageBoxService>().ShowQuestionMessage(messageToShow) == Services.MessageBoxResult.Yes;
                    showQuestionToDeleteFromRecorders = true;
                }

                if (result)
                {
                    inputsToRemove.Add(channel);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removals are applied only after every disabled channel has been confirmed; declining
        /// leaves the configuration unchanged and the dialog open.
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                if (VerifyChannelsToUnlinked())
                {
                    tLDevice recorderLD = Parameters.ActiveConfiguration.GetLDevice("REC");
                    tLDevice measurementsLD = Parameters.ActiveConfiguration.GetLDevice("MET");

                    foreach (TransducerChannelObject item in inputsToRemove)
                    {
                        List<tLN> listRADR = new List<tLN>();
                        // Only nodes of the RADR_HI_TYPE and RADR_LO_TYPE types in the REC device
                        // are considered.
                        foreach (tLN ln in recorderLD.LN.Where(p => p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE").ToList())
                        {
                            // Reads the first setSrcRef value of the SrcRef object. A node without
                            // these entries throws, and the catch below shows the error.
                            string NetNamePath = ln.DOI.FirstOrDefault(p => p.name == "SrcRef").DAI.FirstOrDefault(p => p.name == "setSrcRef").Val.ElementAt(0).Value;

                            tLN lnSrc = SCLObjectManagerBase.GetLnAssociated(measurementsLD, NetNamePath);
                            // The source node resolved in the MET device must match the channel by
                            // lnClass plus inst, compared as one concatenated string.
                            if (lnSrc != null && lnSrc.lnClass + lnSrc.inst == item.Input + item.Inst)
                                listRADR.Add(ln);
                        }

                        Thresholds.RemoveThresholds(listRADR);

                        // The same signal name that InputIsLinkedToRecorder checks for the fault
                        // and continuous recorders.
                        string signalAssociated = $"{item.Prefix}{item.Input}{item.Inst}.GenSv.instMag.f";

                        Recorder.RemoveLinkedMeasure(signalAssociated, RecorderType.Fault);
                        Recorder.RemoveLinkedMeasure(signalAssociated, RecorderType.Continuous);
                    }
                }
                else
                {
                    return;
                }

                // Validate runs after the removals above, so those removals are already done when
                // it throws.
                transducerChannels.Validate();

                transducerChannels.Save();

                RaiseEditEnded();
            }
            catch (Exception exception)
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(exception.Message);

                // Exceptions that carry a ParameterName move focus to that field.
                if (exception.Data.Contains("ParameterName"))
                {
                    RaiseSetFocusRequested(exception.Data["ParameterName"].ToString());
                }
            }
        }

        /// <summary>
        /// Raised together because SelectAll and Load change the rows and both button states at
        /// once.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged("Rows");
            RaisePropertyChanged("SelectAllEnabled");
            RaisePropertyChanged("DeselectAllEnabled");
        }
    }
}
