/*
 * Serves the Fundamental measures tab. The column getters read headers, limits, units and names
 * from the Fundamental tables in ColumnsThresholds. The constructor passes the Fundamental
 * threshold names to MeasuresBase, which filters circuits by those names and loads rows from the
 * saved thresholds.
 */
using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class FundamentalTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.Fundamental; }
        }

        /// <summary>
        /// Fixed at 16 value columns, so any index passed to the getters below must exist in the
        /// Fundamental tables.
        /// </summary>
        public int NumberColumnsValues
        {
            get { return 16; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.FundamentalHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.FundamentalHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.FundamentalMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.FundamentalMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.FundamentalUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.FundamentalColumnNames[column];
        }

        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.FundamentalNames[column];
        }

        /// <summary>
        /// Fundamental is not one of the single-phase types, so the base calls GetCircuits with
        /// isSingleMeasurement false.
        /// </summary>
        public FundamentalTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.Fundamental, ColumnsThresholds.FundamentalNames.Values.ToList(), measuresList)
        {
        }
    }
}
