/*
 * Wraps a TrendRecorder model for data binding. Most properties pass straight through to the
 * model, and the setters raise change notifications. Load calls the model's Load and then
 * re-announces the editable values and their limits. Save validates first, throws without saving
 * when validation fails, and raises the edit-ended notification only after saving. The model is
 * created in the constructor, so every property can be read right away.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util;
using System;
using System.Collections.Generic;

namespace DR60Configurator.ViewModel
{
    public class TrendRecorderViewModel : ControlViewModelBase
    {
        #region private variables
        /// <summary>
        /// Created once in the constructor and never replaced; every property reads through it.
        /// </summary>
        TrendRecorder trendRecorder;
        #endregion

        #region public properties
        public RecorderType Type => RecorderType.TREND_RECORDER;

        public List<string> MeasuresList => trendRecorder.MeasuresList;

        public string CalculationPeriodLabel => DR60Configurator.Util.Properties.Resources.Calculation_Period;

        public string AggregationPeriodLabel => DR60Configurator.Util.Properties.Resources.Aggregation_Period;

        public string RecorderLabel => DR60Configurator.Util.Properties.Resources.Trend_Recorder;

        public string CalculationPeriodUnitLabel => DR60Configurator.Util.Properties.Resources.Minute_Unit;

        public string AggregationUnitLabel => DR60Configurator.Util.Properties.Resources.Hour_Unit;

        public string SelectMeasuresLabel => DR60Configurator.Util.Properties.Resources.Select_Measures;

        public Dictionary<int, string> CalculationPeriodItemsSource => trendRecorder.CalculationPeriodItemsSource;

        /// <summary>
        /// The setter stores the value in the model without checking it; validation happens only in
        /// Save.
        /// </summary>
        public bool RecorderEnabled
        {
            get { return trendRecorder.Enabled; }
            set
            {
                trendRecorder.Enabled = value;
                this.RaisePropertyChanged("RecorderEnabled");
            }
        }

        /// <summary>
        /// Limits for AggregationPeriod. Load raises change notifications for them too, so bindings
        /// reread them after a load.
        /// </summary>
        public int AggregationPeriodMax => trendRecorder.AggregationPeriodMax;

        public int AggregationPeriodMin => trendRecorder.AggregationPeriodMin;

        public int AggregationPeriod
        {
            get { return trendRecorder.AggregationPeriod; }
            set
            {
                trendRecorder.AggregationPeriod = value;
                this.RaisePropertyChanged("AggregationPeriod");
            }
        }

        public int CalculationPeriod
        {
            get { return trendRecorder.CalculationPeriod; }
            set
            {
                trendRecorder.CalculationPeriod = value;
                this.RaisePropertyChanged("CalculationPeriod");
            }
        }
        #endregion

        // ---------------------------------
        #region Load and save

        /// <summary>
        /// Load the trend recorder.
        /// </summary>
        public void Load()
        {
            // Only these five properties are re-raised; MeasuresList, CalculationPeriodItemsSource
            // and the labels are not, so bindings to them are not refreshed by Load.
            trendRecorder.Load();
            this.RaisePropertyChanged("RecorderEnabled");
            this.RaisePropertyChanged("AggregationPeriod");
            this.RaisePropertyChanged("AggregationPeriodMin");
            this.RaisePropertyChanged("AggregationPeriodMax");
            this.RaisePropertyChanged("CalculationPeriod");
        }

        /// <summary>
        /// Save the trend recorder.
        /// </summary>
        public void Save()
        {
            // Because validation comes first, an invalid state is never passed to the model's
            // Save; the exception carries a localized message for the caller to catch.
            if (!trendRecorder.Validate())
            {
                throw new Exception(DR60Configurator.Util.Properties.Resources.Invalid_Parameter);
            }
            trendRecorder.Save();
            // Reached only after a successful save.
            RaiseEditEnded();
        }
        #endregion

        // ---------------------------------

        #region constructor
        public TrendRecorderViewModel()
        {
            // The model is built with "1" and 0, passed as they stand.
            trendRecorder = new TrendRecorder("1", 0);
        }
        #endregion
    }
}
