/*
 * Backs the recorder settings view. Labels come from Resources, the visibility flags ask
 * Recorder.RecorderIsEnabledByCortec about each recorder type, and the SOE settings and
 * aggregation period are read from and written to a Recorder of type Soe. Load must run first,
 * since it replaces the field-initialised recorder with one filled by LoadSOE and refreshes every
 * binding. The aggregation period appears both as an hour choice and as minute text, and the two
 * properties keep each other in step. OkClick saves the other recorders, moves their output matrix
 * rows, then validates and saves the SOE settings.
 */
using System.Collections.Generic;
using System.Windows;
using DR60Configurator.Model;
using DR60Configurator.Util;
using Components.Base.ViewModel;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class RecorderViewModel : ControlViewModelBase
    {
        #region Fields

        private Window owner;

        /// <summary>
        /// We have to store it here because combobox uses as value aggregation period
        /// in minutes.
        /// </summary>
        private int aggregationPeriodHour;

        #endregion

        #region Properties

        public Window Owner
        {
            get
            {
                return owner;
            }
        }

        public string RecorderLabel
        {
            get
            {
                return Resources.Recorder;
            }
        }

        public string SoeRecorderLabel
        {
            get
            {
                return Resources.SOE_Recorder;
            }
        }

        public string AggregationPeriodLabel
        {
            get
            {
                return Resources.Aggregation_Period;
            }
        }

        public string MinuteUnit
        {
            get
            {
                return Resources.Minute_Unit;
            }
        }
        /// <summary>
        /// The keys are hours, and key 0 is the minutes option. A new dictionary is built on each
        /// read.
        /// </summary>
        public Dictionary<int, string> AggregationPeriodItemsSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {6,  $"6 {Resources.Hours}"},
                    {12, $"12 {Resources.Hours}"},
                    {18, $"18 {Resources.Hours}"},
                    {24, $"24 {Resources.Hours}"},
                    {0,  Resources.In_Minutes}
                };
            }
        }

        public bool WaveformVisible
        {
            get
            {
                return Recorder.RecorderIsEnabledByCortec(RecorderType.Waveform);
            }
        }

        public bool DisturbanceVisible
        {
            get
            {
                return Recorder.RecorderIsEnabledByCortec(RecorderType.Disturbance);
            }
        }

        public bool ContinuousDisturbanceVisible
        {
            get
            {
                return Recorder.RecorderIsEnabledByCortec(RecorderType.ContinuousWaveform);
            }
        }

        public bool TrendRecorderVisible
        {
            get
            {
                return Recorder.RecorderIsEnabledByCortec(RecorderType.Trend);
            }
        }

        /// <summary>
        /// The change notification is raised only when the value really changes.
        /// </summary>
        public bool SoeRecorderEnabled
        {
            get
            {
                return recorder.SoeEnabled;
            }
            set
            {
                if (SoeRecorderEnabled != value)
                {
                    this.recorder.SoeEnabled = value;
                    this.RaisePropertyChanged("SoeRecorderEnabled");
                }
            }
        }

        public bool AggregationPeriodInMinutesEnabled
        {
            get
            {
                return AggregationPeriodHour == 0;
            }
        }

        public string AggregationPeriodToolTip
        {
            get
            {
                if (recorder.AggregationPeriod == null)
                {
                    return string.Empty;
                }

                return recorder.AggregationPeriod.ParameterTooltip;
            }
        }

        /// <summary>
        /// Reading the period also updates AggregationPeriodHour. A stored minute value that
        /// divides by 60 into 6, 12, 18 or 24 selects that hour, and anything else selects 0.
        /// Examples: 720 gives 12; 90 gives 0 since 90 % 60 is 30; 300 gives 5, which is not
        /// offered, so 0.
        /// </summary>
        public string AggregationPeriod
        {
            get
            {
                string formattedValue = string.Empty;

                if (recorder.AggregationPeriod != null)
                {
                    if (recorder.AggregationPeriod.ParameterValue != null)
                    {
                        formattedValue = recorder.AggregationPeriod.ParameterValueFormatted;

                        // put hour value if it's possible, otherwise it means that value is in minutes.
                        if (recorder.AggregationPeriod.ParameterValue.Value % 60 == 0)
                        {
                            int temporalHour = (int)recorder.AggregationPeriod.ParameterValue.Value / 60;

                            switch (temporalHour)
                            {
                                case 6:
                                case 12:
                                case 18:
                                case 24:
                                    break;
                                default:
                                    temporalHour = 0;
                                    break;
                            }

                            // Setting the hour can write back. If the hour changes to a non-zero
                            // value, the setter stores hours*60 as the period and raises
                            // AggregationPeriod, whose getter reads it again. That second pass
                            // finds the same hour, so the cycle stops.
                            AggregationPeriodHour = temporalHour;
                        }
                        else
                        {
                            AggregationPeriodHour = 0;
                        }

                        // This is raised on every read that has a value, whether or not the hour
                        // changed.
                        RaisePropertyChanged("AggregationPeriodHour");
                    }
                }

                return formattedValue;
            }

            // The text goes straight into the parameter's formatted value. The hour is not updated
            // until the getter is next read.
            set
            {
                this.recorder.AggregationPeriod.ParameterValueFormatted = value;
            }

        }

        /// <summary>
        /// Choosing 6, 12, 18 or 24 writes that many hours in minutes, e.g. 18 becomes "1080".
        /// Choosing 0 leaves the stored period untouched and only enables minute entry.
        /// </summary>
        public int AggregationPeriodHour
        {
            get
            {
                return this.aggregationPeriodHour;
            }

            set
            {
                if (this.aggregationPeriodHour != value)
                {
                    this.aggregationPeriodHour = value;

                    if (this.aggregationPeriodHour != 0)
                    {
                        AggregationPeriod = (this.aggregationPeriodHour * 60).ToString();
                        this.RaisePropertyChanged("AggregationPeriod");
                    }

                    this.RaisePropertyChanged("AggregationPeriodInMinutesEnabled");
                }
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The properties read this recorder. Load replaces this initial instance with one filled
        /// by LoadSOE.
        /// </summary>
        Recorder recorder = new Recorder(RecorderType.Soe);
        public RecorderViewModel(Window owner)
        {
            this.owner = owner;
        }
        #endregion

        #region Public methods

        public void Load()
        {
            this.recorder = new Recorder(RecorderType.Soe);
            recorder.LoadSOE();
            // An empty property name reports that all properties changed, so every binding
            // re-reads the new recorder.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Recorders that the Cortec check disables are skipped. A failed Save returns at once,
        /// which leaves later recorders unsaved and skips the SOE steps.
        /// </summary>
        public void OkClick(List<GenericRecorderViewModel> genericRecorderViewModelList)
        {
            try
            {
                foreach (GenericRecorderViewModel rvm in genericRecorderViewModelList)
                {
                    if (!Recorder.RecorderIsEnabledByCortec(rvm.Type))
                    {
                        continue;
                    }

                    if (!rvm.Save())
                    {
                        return;
                    }
                    
                    // Only the waveform and disturbance recorders have their own output row, so
                    // the others skip the output row handling below.
                    if (rvm.Type == RecorderType.Waveform || rvm.Type == RecorderType.Disturbance)
                    {
                        if (rvm.Type == RecorderType.Waveform && rvm.SampleRateChanged)
                        {
                            // The PMU window data is refreshed only when the waveform sample rate
                            // changed.
                            PMU.UpdatePMUWindowsData(rvm.SampleRate);
                        }

                        var matrixRow = rvm.Type == RecorderType.Waveform ? "RDRE_WAVEFORM_TYPE" : "RDRE_DISTURBANCE_TYPE";

                        // The same key names this output row in both Content and Comments.
                        var outMatrixRowKey = "OUT" + Constants.MatrixRecorderIndex[matrixRow];

                        // Enabling moves the row from Comments back into Content, rebuilt by
                        // GetVariableList. Disabling moves it from Content into Comments via
                        // GetVariableValue. Each move happens only if the key is on the source
                        // side, so a repeated OK leaves the row where it is.
                        if (rvm.Enabled)
                        {
                            if (Model.Parameters.ActiveStructuredTextConfiguration.Comments.ContainsKey(outMatrixRowKey))
                            {
                                var commentList = Model.Parameters.ActiveStructuredTextConfiguration.Comments[outMatrixRowKey];
                                Model.Parameters.ActiveStructuredTextConfiguration.Comments.Remove(outMatrixRowKey);
                                Model.Parameters.ActiveStructuredTextConfiguration.Content.Add(outMatrixRowKey, Model.Parameters.ActiveStructuredTextConfiguration.GetVariableList(commentList));
                            }
                        }
                        else
                        {
                            if (Model.Parameters.ActiveStructuredTextConfiguration.Content.ContainsKey(outMatrixRowKey))
                            {
                                var commentList = Model.Parameters.ActiveStructuredTextConfiguration.Content[outMatrixRowKey];
                                Model.Parameters.ActiveStructuredTextConfiguration.Content.Remove(outMatrixRowKey);
                                Model.Parameters.ActiveStructuredTextConfiguration.Comments.Add(outMatrixRowKey, Model.Parameters.ActiveStructuredTextConfiguration.GetVariableValue(outMatrixRowKey, commentList));
                            }
                        }
                    }
                }

                // These SOE steps run after all recorders are saved, with validation before the
                // save. An exception from any step skips the steps after it.
                recorder.UpdateDisturbanceDataTypeTemplate();
                recorder.ValidateSOE();
                recorder.SaveSOE();
            }
            catch (System.Exception ex)
            {
                // An exception carrying a ParameterName lets the view focus that parameter, and
                // the exception is then thrown on to the caller.
                if (ex.Data.Contains("ParameterName"))
                {
                    RaiseSetFocusRequested(ex.Data["ParameterName"].ToString());
                }

                throw ex; // Relanza a exceão após tratamento da mesma.
            }
        }
        #endregion
    }
}
