/*
 * Serves the single-phase derivative measures tab. The column getters read the
 * SinglePhaseDerivative tables in ColumnsThresholds at the given column. The constructor passes
 * the SinglePhaseDerivative threshold names to MeasuresBase, which filters circuits by those names
 * and loads rows from the saved thresholds.
 */
using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class SinglePhaseDerivativeTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.SinglePhaseDerivative; }
        }

        public int NumberColumnsValues
        {
            // Fixed at 18 value columns, so any index passed to the getters below must exist in
            // the SinglePhaseDerivative tables.
            get { return 18; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeColumnNames[column];
        }

        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.SinglePhaseDerivativeNames[column];
        }


        /// <summary>
        /// SinglePhaseDerivative is one of the two types for which the base calls GetCircuits with
        /// isSingleMeasurement true. Type above must name the same type that this passes.
        /// </summary>
        public SinglePhaseDerivativeTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.SinglePhaseDerivative, ColumnsThresholds.SinglePhaseDerivativeNames.Values.ToList(), measuresList)
        {
        }
    }
}
