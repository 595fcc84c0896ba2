/*
 * Serves the Basic measures tab. The column getters read the Basic tables in ColumnsThresholds at
 * the given column. The constructor passes the Basic threshold names to MeasuresBase, which keeps
 * only circuits matching one of those names and builds rows from the saved thresholds.
 */
using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class BasicTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.Basic; }
        }

        /// <summary>
        /// Fixed at 20, so every column index a caller passes to the getters below must exist in
        /// the Basic tables.
        /// </summary>
        public int NumberColumnsValues
        {
            get { return 20; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.BasicHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.BasicHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.BasicMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.BasicMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.BasicUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.BasicColumnNames[column];
        }

        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.BasicNames[column];
        }

        /// <summary>
        /// Basic is neither Transducer nor a single-phase type, so the base calls GetCircuits with
        /// isSingleMeasurement false.
        /// </summary>
        public BasicTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.Basic, ColumnsThresholds.BasicNames.Values.ToList(), measuresList)
        {
        }
    }
}
