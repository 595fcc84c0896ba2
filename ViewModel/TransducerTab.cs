/*
 * Serves the transducer measures tab. The column getters read the Transducer tables in
 * ColumnsThresholds at the given column. The constructor passes the Transducer threshold names to
 * MeasuresBase, which draws its sources from transducer channels instead of circuits.
 */
using System.Collections.Generic;
using System.Linq;
using DR60Configurator.Extra;
using DR60Configurator.Objects;
using DR60Configurator.Util;

namespace DR60Configurator.ViewModel
{
    public class TransducerTab : MeasuresBase, IMeasuresTab
    {
        public MeasuresType Type
        {
            get { return MeasuresType.Transducer; }
        }

        public int NumberColumnsValues
        {
            // Fixed at 2 value columns, so any index passed to the getters below must exist in the
            // Transducer tables.
            get { return 2; }
        }

        public string GetHeaderPart1(int column)
        {
            return ColumnsThresholds.TransducerHeaderPart1[column];
        }

        public string GetHeaderPart2(int column)
        {
            return ColumnsThresholds.TransducerHeaderPart2[column];
        }

        public decimal? GetMinValue(int column)
        {
            return ColumnsThresholds.TransducerMinimumValue[column];
        }

        public decimal? GetMaxValue(int column)
        {
            return ColumnsThresholds.TransducerMaximumValue[column];
        }

        public string GetUnit(int column)
        {
            return ColumnsThresholds.TransducerUnits[column];
        }

        public string GetColumnName(int column)
        {
            return ColumnsThresholds.TransducerColumnNames[column];
        }

        public string GetThresholdName(int column)
        {
            return ColumnsThresholds.TransducerNames[column];
        }

        /// <summary>
        /// The Transducer type makes the base call GetTransducerChannels("MET") rather than
        /// GetCircuits. Only channels whose MeasuresCircuit entries contain one of these names are
        /// offered as choices.
        /// </summary>
        public TransducerTab(List<ThresholdObject> measuresList)
            : base(MeasuresType.Transducer, ColumnsThresholds.TransducerNames.Values.ToList(), measuresList)
        {
        }
    }
}
