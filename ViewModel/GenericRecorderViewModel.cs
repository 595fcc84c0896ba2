/*
 * Exposes one recorder's settings to the view. The flags and the sample rate pass through to a
 * Recorder and raise change notification; the time and trigger settings are the recorder's own
 * DAIParameter objects. Load builds a fresh Recorder for the chosen type, reads its generic
 * settings and measures, and keeps the sample rate so SampleRateChanged has a baseline to compare
 * with. Save validates first. If validation throws, it writes nothing, shows the message and asks
 * for focus on the named field.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util;
using Services;
using System;
using System.Collections.Generic;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Settings of one waveform or disturbance recorder
    /// </summary>
    public class GenericRecorderViewModel : ControlViewModelBase
    {
        #region private variables
        /// <summary>
        /// Until Load runs, this is a waveform recorder whose settings have not been read.
        /// </summary>
        Recorder recorder;
        /// <summary>
        /// The sample rate at the last Load, which SampleRateChanged compares against.
        /// </summary>
        decimal loadedSampleRate;
        #endregion

        #region public properties
        public RecorderType Type { get; private set; }

        public List<string> MeasuresList => recorder.MeasuresList;

        public string RecorderLabel
        {
            get
            {
                // Any type other than waveform and continuous disturbance gets the disturbance
                // recorder label.
                switch (Type)
                {
                    case RecorderType.Waveform: return DR60Configurator.Util.Properties.Resources.Waveform_Recorder;
                    case RecorderType.ContinuousDisturbance: return DR60Configurator.Util.Properties.Resources.Continuous_Disturbance_Recorder;
                    default: return DR60Configurator.Util.Properties.Resources.Disturbance_Recorder;
                }
            }
        }

        public string SelectMeasuresLabel => DR60Configurator.Util.Properties.Resources.Select_Measures;

        public bool Enabled
        {
            get { return recorder.Enabled; }
            set
            {
                recorder.Enabled = value;
                this.RaisePropertyChanged("Enabled");
            }
        }

        public bool Retrigger
        {
            get { return recorder.Retrigger; }
            set
            {
                recorder.Retrigger = value;
                this.RaisePropertyChanged("Retrigger");
            }
        }

        public DAIParameter PreTriggerTime => recorder.PreTriggerTime;

        public DAIParameter PostTriggerTime => recorder.PostTriggerTime;

        public DAIParameter MaximumTime => recorder.MaximumTime;

        public DAIParameter DisableTime => recorder.DisableTime;

        public DAIParameter TriggerCount => recorder.TriggerCount;

        public DAIParameter TriggerWindow => recorder.TriggerWindow;

        public decimal SampleRate
        {
            // A recorder without a sample rate parameter, or with an empty value, reads as 0.
            get { return recorder.SampleRate?.ParameterValue ?? 0; }
            set
            {
                recorder.SampleRate.ParameterValue = value;
                this.RaisePropertyChanged("SampleRate");
            }
        }

        /// <summary>
        /// True when the sample rate differs from the one loaded
        /// </summary>
        public bool SampleRateChanged => SampleRate != loadedSampleRate;
        #endregion

        #region Load and save

        /// <summary>
        /// Load the recorder of the given type.
        /// </summary>
        public void Load(RecorderType type)
        {
            Type = type;
            // A new Recorder is built on every call, so edits that were not saved are dropped.
            recorder = new Recorder(type);
            recorder.LoadGeneric();
            recorder.LoadMeasures();
            // The value is taken after LoadGeneric, so SampleRateChanged is false right after
            // loading.
            loadedSampleRate = SampleRate;
            // An empty property name tells the bindings that every property changed, including
            // those that now read from the new recorder.
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Validates and saves the recorder; on an invalid value the user is told, the field gets
        /// the focus and false is returned.
        /// </summary>
        public bool Save()
        {
            try
            {
                recorder.ValidateGeneric();
            }
            catch (Exception ex)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                // The exception's ParameterName data entry names the field to focus;
                // Convert.ToString turns a missing entry into an empty string.
                RaiseSetFocusRequested(Convert.ToString(ex.Data["ParameterName"]));
                return false;
            }
            recorder.SaveGeneric();
            // Measures are saved from the recorder's own list, the same one MeasuresList shows to
            // the view.
            recorder.SaveMeasures(recorder.MeasuresList);
            // Editing ends only after validation has passed and both saves have run.
            RaiseEditEnded();
            return true;
        }
        #endregion

        #region constructor
        public GenericRecorderViewModel()
        {
            recorder = new Recorder(RecorderType.Waveform);
        }
        #endregion
    }
}
