using DR60Configurator.Model.IEC61850;
using Components.IEC61850.Base;
using Components.IEC61850.Base.Types;
using Components.IEC61850.Util;
using DR60Configurator.Model.Utils;
using DR60Configurator.Util;
using IEC61850.SCL;

using Components.Base;
using NLog;
using System;
using System.Collections.Generic;

using System.Linq;
using DR60Configurator.Extra;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Wraps the RDRE trend node in the TRE device: its mode, calculation period, aggregation
    /// period and linked measures.
    /// </summary>
    public class TrendRecorder
    {
        public string lnInst;
        public int dataIndex;
        public RdreTrendLN RdreTrend;

        private const int PERIOD_1_MIN = 1;
        private const int PERIOD_5_MIN = 5;
        private const int PERIOD_10_MIN = 10;
        private const int PERIOD_15_MIN = 15;
        private const int PERIOD_20_MIN = 20;
        private const int PERIOD_30_MIN = 30;
        private const int PERIOD_60_MIN = 60;

        public List<string> MeasuresList;

        /// <summary>
        /// Trend recorder is enabled ?
        /// </summary>
        public bool Enabled { get { return RdreTrend.Mod.stVal.val == valModEnum.ON; } set { RdreTrend.Mod.stVal.val = value ? valModEnum.ON : valModEnum.OFF;} }

        /// <summary>
        /// Calculation period in minutes
        /// </summary>
        public int CalculationPeriod { get { return ConvertTime.MilisecondsToMinutes(RdreTrend.ClcIntvPer.setVal.val); } set { RdreTrend.ClcIntvPer.setVal.val = ConvertTime.MinutesToMiliseconds(value); } }

        /// <summary>
        /// Maximum data aggregation period in hours
        /// </summary>
        public int AggregationPeriod { get { return ConvertTime.MilisecondsToHours(RdreTrend.MaxTmms.setVal.val); } set { RdreTrend.MaxTmms.setVal.val = ConvertTime.HoursToMiliseconds(value); } }

        /// <summary>
        /// Minimum data aggregation period in hours
        /// </summary>
        public int AggregationPeriodMin { get { return ConvertTime.MilisecondsToHours(RdreTrend.MaxTmms.minVal.val); } }

        /// <summary>
        /// Maximum data aggregation period in hours
        /// </summary>
        public int AggregationPeriodMax { get { return ConvertTime.MilisecondsToHours(RdreTrend.MaxTmms.maxVal.val); } }

        /// <summary>
        /// Dictionary of the calculation period available values
        /// </summary>
        public readonly Dictionary<int, string> CalculationPeriodItemsSource = new Dictionary<int, string>()
        {
            { PERIOD_1_MIN, PERIOD_1_MIN.ToString()},
            { PERIOD_5_MIN, PERIOD_5_MIN.ToString()},
            { PERIOD_10_MIN, PERIOD_10_MIN.ToString()},
            { PERIOD_15_MIN, PERIOD_15_MIN.ToString()},
            { PERIOD_20_MIN, PERIOD_20_MIN.ToString()},
            { PERIOD_30_MIN, PERIOD_30_MIN.ToString()},
            { PERIOD_60_MIN, PERIOD_60_MIN.ToString()},
        };

        public string lDevice = "TRE";

        /// <summary>
        /// Constructor for <see cref="TrendRecorder">Trend Recorder</see> class
        /// </summary>
        public TrendRecorder(string lnInst, int dataIndex)
        {
            this.lnInst = lnInst;
            this.dataIndex = dataIndex;

            MeasuresList = new List<string>();
            RdreTrend = new RdreTrendLN(lnInst);
            // Load runs here, so a new instance already reflects the active configuration when
            // there is one.
            Load();
        }

        /// <summary>
        /// Loads the Trend Recorder Objects from the configuration file
        /// </summary>
        public void Load()
        {
            if (Parameters.ActiveConfiguration == null) return;        

            tLDevice device = Parameters.ActiveConfiguration.GetLDevice(lDevice);
            if (device != null)
            {
                RdreTrend.Load(device);               
                MeasuresList = RdreTrend.GetMeasuresList();
            }
        }

        /// <summary>
        /// Save the data of the Trend recorder control in the configuration file
        /// </summary>
        public void Save()
        {
            if (Parameters.ActiveConfiguration == null) return;

            tLDevice device = Parameters.ActiveConfiguration.GetLDevice(lDevice);
            if (device == null) return;

            RdreTrend.Save(device);
            // Statistics nodes copy the trend period when they are created, so they are updated
            // here as well to stay in step after the period changes.
            Statistics.changeDataAtributteValueAllCircuits(device, "ClcIntvPer", "setVal", RdreTrend.ClcIntvPer.setVal.val.ToString());

            // The in-refs are rewritten from MeasuresList, so measures removed from the list are
            // unlinked when the recorder is saved.
            RdreTrend.UpdateInRef(device, dataIndex, MeasuresList);
            UpdateTrendDataTypeTemplate(device, RdreTrend.lnInst);
        }

        /// <summary>
        /// Update the Trend Data Type Template in the configuration using the Measurement Data Type Template of the scl file of the device
        /// </summary>
        public static void UpdateTrendDataTypeTemplate(tLDevice device, string lnInst = "1")
        {
            // Check if there is parameters
            if (Parameters.ActiveConfiguration == null || Parameters.ActiveDriver == null)
                return;

            // Load LN of RDRE type
            var dataType = "RDRE_TREND_TYPE";
            var configDataTypeTemplates = Parameters.ActiveConfiguration.SCLObject.Configuration.DataTypeTemplates;
            var measureDataTypeTemplates = Parameters.ActiveDriver.MeasurementDataTypeTemplates;
            SCLObjectManagerBase.UpdateLNDataTypeTemplateInRefs(
                SCLObjectManagerBase.GetLNbyType(device, dataType, lnInst), configDataTypeTemplates, measureDataTypeTemplates, dataType);
        }

        /// <summary>
        /// Validates the current state of the trend recorder
        /// </summary>
        /// <returns>True if the trend recorder has no error, false if contrary</returns>
        public bool Validate()
        {
            return this.RdreTrend.Validate();
        }

        /// <summary>
        /// Checks wheter a given measure is envolved in the Trend recorder measure list
        /// </summary>
        /// <param name="measureType">The measure name to check</param>
        /// <returns></returns>
        public static bool MeasureIsLinked(string lnInst, int dataIndex, string measureType)
        {
            if (!Recorder.RecorderIsEnabledByCortec(Util.RecorderType.DR60_RECORDER_TREND))
            {
                return false;
            }

            // The constructor already calls Load, so the second Load only reads the configuration
            // again.
            TrendRecorder trendRecorder = new TrendRecorder(lnInst, dataIndex);
            trendRecorder.Load();

            // This is a substring match, so a measure type that is part of a longer name also
            // counts as linked.
            return trendRecorder.MeasuresList.Exists(p => p.Contains(measureType));
        }

        private static NLog.Logger logger = NLog.LogManager.GetLogger("Model.TrendRecorder");

        /// <summary>
        /// Removes a given measure from the settings of the Trend recorder
        /// </summary>
        /// <param name="measureType">The measure name to remove</param>
        public static bool RemoveLinkedMeasure(string lnInst, int dataIndex, string measureType, bool updateDataTypeTemplate = true)
        {
            if (!Recorder.RecorderIsEnabledByCortec(Util.RecorderType.DR60_RECORDER_TREND))
            {
                return false;
            }

            try
            {
                // If there is no active configuration, this throws, and the exception is logged
                // and reported as false.
                var device = Parameters.ActiveConfiguration.GetLDevice("TRE");
                TrendRecorder trendRecorder = new TrendRecorder(lnInst, dataIndex);
                var trendMeasures = trendRecorder.MeasuresList.ToList();
                // Every measure whose name contains measureType is removed, not only exact
                // matches.
                trendMeasures = trendMeasures.Where(p => !p.Contains(measureType)).ToList();
                
                trendRecorder.RdreTrend.UpdateInRef(device, dataIndex, trendMeasures);

                // Callers removing several measures can turn this off and update the template once
                // at the end.
                if (updateDataTypeTemplate)
                {
                    TrendRecorder.UpdateTrendDataTypeTemplate(device, trendRecorder.RdreTrend.lnInst);
                }

                return true;
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error removing measures of the Trend Recorder."), e);
                return false;
            }
        }
    }
}
