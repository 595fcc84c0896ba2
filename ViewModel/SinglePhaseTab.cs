/*
 * Serves the single-phase measures tab. The column getters read the SinglePhase tables in
 * ColumnsThresholds at the given column. The constructor passes the SinglePhase threshold names to
 * MeasuresBase, which filters circuits by those names and loads rows from the saved thresholds.
 */
using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class SinglePhaseTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.SinglePhase; }
        }

        public int NumberColumnsValues
        {
            // Fixed at 18 value columns, so any index passed to the getters below must exist in
            // the SinglePhase tables.
            get { return 18; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.SinglePhaseHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.SinglePhaseHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.SinglePhaseMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.SinglePhaseMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.SinglePhaseUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.SinglePhaseColumnNames[column];
        }

        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.SinglePhaseNames[column];
        }

        /// <summary>
        /// SinglePhase is one of the two types for which the base calls GetCircuits with
        /// isSingleMeasurement true, so only single-measurement circuits are offered.
        /// </summary>
        public SinglePhaseTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.SinglePhase, ColumnsThresholds.SinglePhaseNames.Values.ToList(), measuresList)
        {
        }
    }
}
