/*
 * Describes a tab of measure thresholds: per-column header parts, names, units and optional
 * minimum and maximum limits, all looked up by column index, plus the threshold rows and a method
 * returning a new row.
 */
using DR60Configurator.Util;
using System.Collections.ObjectModel;

namespace DR60Configurator.ViewModel
{
    public interface IMeasuresTab
    {
        MeasuresType Type { get; }
        int NumberColumnsValues { get; }
        string GetHeaderPart1 (int column);
        string GetHeaderPart2(int column);
        decimal? GetMinValue(int column);
        decimal? GetMaxValue(int column);
        string GetUnit(int column);
        string GetColumnName(int column);
        string GetThresholdName(int column);

        ObservableCollection<RowThresholdsViewModel> Rows { get; set; }
        RowThresholdsViewModel AddNewRow();
    }
}
