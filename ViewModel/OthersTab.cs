/*
 * Serves the Others measures tab. The column getters read the Others tables in ColumnsThresholds
 * at the given column. The constructor passes the OtherNames values to MeasuresBase, which filters
 * circuits by them and loads rows from the saved thresholds.
 */
using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class OthersTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.Others; }
        }

        public int NumberColumnsValues
        {
            // Fixed at 32 value columns, so any index passed to the getters below must exist in
            // the Others tables.
            get { return 32; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.OthersHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.OthersHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.OthersMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.OthersMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.OthersUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.OthersColumnNames[column];
        }

        /// <summary>
        /// Reads OtherNames, the same table whose values the constructor passes to the base.
        /// </summary>
        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.OtherNames[column];
        }

        /// <summary>
        /// Others is not one of the single-phase types, so the base calls GetCircuits with
        /// isSingleMeasurement false.
        /// </summary>
        public OthersTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.Others, ColumnsThresholds.OtherNames.Values.ToList(), measuresList)
        {
        }
    }
}
