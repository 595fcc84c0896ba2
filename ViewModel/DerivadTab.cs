/*
 * Serves the Derivative measures tab. The column getters read headers, limits, units and names
 * from the Derivative tables in ColumnsThresholds. The constructor passes the Derivative threshold
 * names to MeasuresBase, which filters circuits by those names and rebuilds rows from the saved
 * thresholds.
 */
using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class DerivadTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.Derivative; }
        }

        /// <summary>
        /// Fixed at 16 value columns, so any index passed to the getters below must exist in the
        /// Derivative tables.
        /// </summary>
        public int NumberColumnsValues
        {
            get { return 16; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.DerivativeHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.DerivativeHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.DerivativeMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.DerivativeMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.DerivativeUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.DerivativeColumnNames[column];
        }

        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.DerivativeNames[column];
        }

        /// <summary>
        /// Derivative is not one of the single-phase types, so the base calls GetCircuits with
        /// isSingleMeasurement false.
        /// </summary>
        public DerivadTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.Derivative, ColumnsThresholds.DerivativeNames.Values.ToList(), measuresList)
        {
        }
    }
}
