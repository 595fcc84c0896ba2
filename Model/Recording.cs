/*
 * Gathers the device's recorders and renders their settings as the recording section of the
 * configuration report. The constructor creates four Recorder instances and a TrendRecorder, loads
 * their settings, and caches the measure lists of the disturbance, continuous-disturbance and
 * trend recorders. LoadPDFSection then appends blocks in the order waveform, disturbance,
 * continuous disturbance, trend and SOE. The first two go through GetRecordData, and blocks with
 * measures get a list from GetMeasuresData, which reads the cache. Exceptions are logged and the
 * partly filled section is returned.
 */
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using System;
using System.Collections.Generic;

namespace DR60Configurator.Model
{
    public class Recording
    {
        /// <summary>
        /// Measure lists keyed by recorder type, filled only for Disturbance, ContinuousDisturbance
        /// and Trend. GetMeasuresData indexes it directly, so any other key throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<RecorderType, List<string>> RecorderMeasures;

        public Recorder WaveFormRecorder { get; private set; }
        public Recorder DisturbanceRecorder { get; private set; }
        public Recorder ContinuousDisturbanceRecorder { get; private set; }
        public Recorder SOERecorder { get; private set; }
        public TrendRecorder TrendRecorder { get; private set; }

        /// <summary>
        /// All loading happens here; LoadPDFSection itself calls no loader.
        /// </summary>
        public Recording()
        {
            this.WaveFormRecorder = new Recorder(RecorderType.WaveForm);
            this.DisturbanceRecorder = new Recorder(RecorderType.Disturbance);
            this.ContinuousDisturbanceRecorder = new Recorder(RecorderType.ContinuousDisturbance);
            this.SOERecorder = new Recorder(RecorderType.Soe);
            this.TrendRecorder = new TrendRecorder("1", 0);

            this.WaveFormRecorder.LoadGeneric();
            this.DisturbanceRecorder.LoadGeneric();
            this.ContinuousDisturbanceRecorder.LoadGeneric();
            this.SOERecorder.LoadGeneric();
            this.TrendRecorder.Load();

            // LoadSOE is called only for the continuous-disturbance and SOE recorders, after
            // LoadGeneric has run for every recorder.
            this.ContinuousDisturbanceRecorder.LoadSOE();
            this.SOERecorder.LoadSOE();

            // Measures are fetched once here, and every later report uses these lists.
            this.RecorderMeasures = new Dictionary<RecorderType, List<string>>();
            this.RecorderMeasures.Add(RecorderType.Disturbance, this.DisturbanceRecorder.LoadMeasures());
            this.RecorderMeasures.Add(RecorderType.ContinuousDisturbance, this.ContinuousDisturbanceRecorder.LoadMeasures());
            // The trend entry takes the TrendRecorder's MeasuresList property instead of calling
            // LoadMeasures.
            this.RecorderMeasures.Add(RecorderType.Trend, this.TrendRecorder.MeasuresList);
        }

        #region LoadPDFSection/GetRecordData/GetMeasuresData

        public PDFSection LoadPDFSection()
        {
            PDFSection section = new PDFSection();
            Dictionary<string, string> pdfFieldValues = new Dictionary<string, string>();
            PDFFields pdfFields = new PDFFields();

            try
            {
                section.Fields = new List<PDFFields>();

                //Waveform 
                pdfFields.TitleFields = Resources.Waveform_Recorder;
                pdfFields.StyleTitleFields = PDFManager.Style_Heading2;
                // GetRecordData adds the titled block itself, so the caller only sets the title
                // and style.
                GetRecordData(section, this.WaveFormRecorder, pdfFields, Resources.Waveform_Recorder);

                //Disturbance 
                pdfFields = new PDFFields();
                pdfFields.TitleFields = Resources.Disturbance_Recorder;
                pdfFields.StyleTitleFields = PDFManager.Style_Heading2;
                GetRecordData(section, this.DisturbanceRecorder, pdfFields, Resources.Disturbance_Recorder);

                //ContinuousDisturbance 
                pdfFields = new PDFFields();
                pdfFieldValues = [];
                pdfFields.TitleFields = Resources.Continuous_Disturbance_Recorder;
                pdfFields.StyleTitleFields = PDFManager.Style_Heading2;

                // Continuous disturbance is rendered inline. Its aggregation-period row shows
                // MaximumTime with that parameter's unit, and its sample rate gets the PPC_Unit
                // text.
                if (this.ContinuousDisturbanceRecorder.Enabled)
                {
                    pdfFieldValues.Add(Resources.Aggregation_Period, $"{this.ContinuousDisturbanceRecorder.MaximumTime.ParameterValueFormatted}{this.ContinuousDisturbanceRecorder.MaximumTime.ParameterUnit}");
                    pdfFieldValues.Add(Resources.Sample_Rate, $"{this.ContinuousDisturbanceRecorder.SampleRate.ParameterValueFormatted}{Resources.PPC_Unit}");
                    pdfFields.TextFields = pdfFieldValues;
                    section.Fields.Add(pdfFields);
                    // Unlike GetRecordData, this path calls GetMeasuresData without checking
                    // MeasuresList and relies on the cached entry.
                    GetMeasuresData(section, RecorderType.ContinuousDisturbance, Resources.Continuous_Disturbance_Recorder);
                }
                else
                {
                    pdfFields.ValueFields = [Util.Properties.Resources.No_settings];
                    section.Fields.Add(pdfFields);
                }

                //Trend 
                pdfFields = new PDFFields();
                pdfFieldValues = [];
                pdfFields.TitleFields = Resources.Trend_Recorder;
                pdfFields.StyleTitleFields = PDFManager.Style_Heading2;
                if (this.TrendRecorder.Enabled)
                {
                    // The calculation period takes the minute unit and the aggregation period the
                    // hour unit, so values 10 and 24 display as 10 and 24 followed by those unit
                    // texts.
                    pdfFieldValues.Add(Resources.Calculation_Period, $"{this.TrendRecorder.CalculationPeriod}{Resources.Minute_Unit}");
                    pdfFieldValues.Add(Resources.Aggregation_Period, $"{this.TrendRecorder.AggregationPeriod}{Resources.Hour_Unit}");
                    pdfFields.TextFields = pdfFieldValues;
                    section.Fields.Add(pdfFields);
                    GetMeasuresData(section, RecorderType.Trend, Resources.Trend_Recorder);
                }
                else
                {
                    pdfFields.ValueFields = [Util.Properties.Resources.No_settings];
                    section.Fields.Add(pdfFields);
                }

                //SOE 
                pdfFields = new PDFFields();
                pdfFieldValues = [];
                pdfFields.TitleFields = Resources.SOE_Recorder;
                pdfFields.StyleTitleFields = PDFManager.Style_Heading2;
                if (this.SOERecorder.Enabled)
                {
                    // SOE lists only its aggregation period, using the formatted parameter value
                    // and the minute unit.
                    pdfFieldValues.Add(Resources.Aggregation_Period, $"{this.SOERecorder.AggregationPeriod.ParameterValueFormatted}{Resources.Minute_Unit}");
                    pdfFields.TextFields = pdfFieldValues;
                    section.Fields.Add(pdfFields);
                }
                else
                {
                    pdfFields.ValueFields = [Util.Properties.Resources.No_settings];
                    section.Fields.Add(pdfFields);
                }
            }
            catch (Exception ex)
            {
                // Logged through NLog; the section keeps the blocks added before the exception.
                logger.ErrorException("Error loading the Recording's section to the configuration report.", ex);
            }
            return section;
        }

        /// <summary>
        /// Renders a trigger-based recorder into section, starting with the caller's title block.
        /// When enabled it adds five setting rows, the measures list if any, a periodic-trigger
        /// block when that is enabled, and a retrigger line when set. When disabled, the caller's
        /// block gets only the no-settings text. recorderType is the display name used in the
        /// measures title.
        /// </summary>
        private void GetRecordData(PDFSection section, Recorder recorder, PDFFields fields, string recorderType)
        {
            Dictionary<string, string> pdfFieldValues = new Dictionary<string, string>();

            if (recorder.Enabled)
            {
                pdfFieldValues.Add(Resources.Pre_Trigger_Time, $"{recorder.PreTriggerTime.ParameterValueFormatted}{recorder.PreTriggerTime.ParameterUnit}");
                pdfFieldValues.Add(Resources.Post_Trigger_Time, $"{recorder.PostTriggerTime.ParameterValueFormatted}{recorder.PostTriggerTime.ParameterUnit}");
                pdfFieldValues.Add(Resources.Maximum_Time, $"{recorder.MaximumTime.ParameterValueFormatted}{recorder.MaximumTime.ParameterUnit}");
                // Builds one sentence from three parameters. For example, DisableTime 5,
                // TriggerCount 3 and TriggerWindow 10 give 5, the minutes-if-more-than text, 3,
                // the triggers text, 10 and the seconds text.
                pdfFieldValues.Add(Resources.Disable_for, $"{recorder.DisableTime.ParameterValueFormatted} {Resources.Minutes_if_more_than} {recorder.TriggerCount.ParameterValueFormatted} {Resources.Triggers_occurs_in_the_last} {recorder.TriggerWindow.ParameterValueFormatted} {Resources.Seconds}");
                pdfFieldValues.Add(Resources.Sample_Rate, $"{recorder.SampleRate.ParameterValueFormatted}{Resources.PPC_Unit}");
                fields.TextFields = pdfFieldValues;

                section.Fields.Add(fields);

                // Measures are listed only when MeasuresList is non-null. The list shown comes
                // from the cache, looked up by the recorder's own RecorderType.
                if (recorder.MeasuresList != null) GetMeasuresData(section, recorder.RecorderType, recorderType);

                // Reassigning the parameter leaves the caller's block, already added to the
                // section, untouched.
                fields = new PDFFields();
                pdfFieldValues = [];
                if (recorder.PeriodicTrigger.Enabled)
                {
                    fields.TitleFields = Resources.Periodic_Trigger;
                    fields.StyleTitleFields = PDFManager.Style_Heading3;
                    // Hours and minutes are joined, so 1 and 30 give "1h 30" plus the minute unit
                    // text; the start time uses the same layout.
                    pdfFieldValues.Add(Resources.Interval, $"{recorder.PeriodicTrigger.IntervalHour}h {recorder.PeriodicTrigger.IntervalMinute}{Resources.Minute_Unit}");
                    pdfFieldValues.Add(Resources.Start_Time, $"{recorder.PeriodicTrigger.StartTimeHour}h {recorder.PeriodicTrigger.StartTimeMinute}{Resources.Minute_Unit}");
                    fields.TextFields = pdfFieldValues;
                    section.Fields.Add(fields);
                    // A fresh block after the periodic trigger keeps the retrigger line from
                    // overwriting it.
                    fields = new PDFFields();
                }
                if (recorder.Retrigger)
                {
                    // Inside this branch Retrigger is true, so the symbol always shows the checked
                    // state.
                    fields.ValueFields = [DR60Utility.GetCheckSymbol(recorder.Retrigger) + " " + Resources.Retrigger];
                    fields.StyleValueFields = PDFManager.Style_Unicode_FC3;
                    fields.HasUnicodeHex = true;
                    section.Fields.Add(fields);
                }
            }
            else
            {
                fields.ValueFields = [Util.Properties.Resources.No_settings];
                section.Fields.Add(fields);
            }
        }
        /// <summary>
        /// Adds a list titled with the recorder name, a dash and the measures text. Its values are
        /// the cached list itself for the given type.
        /// </summary>
        private void GetMeasuresData(PDFSection section, RecorderType type, string recorderType)
        {
            PDFFields pdfFields = new PDFFields();
            pdfFields.TitleFields = $"{recorderType} - {Resources.Measures}";
            pdfFields.ValueFields = this.RecorderMeasures[type];
            section.Fields.Add(pdfFields);
        }

        #endregion

        #region Logger

        /// <summary>
        /// Static NLog logger named "Model.Recording", shared by all instances.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Model.Recording");

        #endregion
    }
}
