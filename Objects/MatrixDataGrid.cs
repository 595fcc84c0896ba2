/*
 * Models a matrix grid: a list of column headers and a list of rows, each row pairing a header
 * with its list of MatrixStatus cells. None of these types has logic, so nothing here keeps a
 * row's cell count equal to the number of column headers, or cell positions matched to header
 * Index values. Column and row headers both carry Function, Instance, Node and Type, which can be
 * used to match a cell's row to its column.
 */
using DR60Configurator.Util;
using System.Collections.Generic;

namespace DR60Configurator.Objects
{
    public class MatrixDataGrid
    {
        public List<MatrixColumnHeader> ColumnHeaders { get; set; }
        public List<MatrixDataRow> Rows { get; set; }
    }

    /// <summary>
    /// Describes one matrix column, including several timer flags for that column.
    /// </summary>
    public class MatrixColumnHeader
    {
        public int Index { get; set; }
        public string Caption { get; set; }
        public string ItemName { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public string Function { get; set; }
        public int Instance { get; set; }
        public string Node { get; set; }
        public bool IsDisabled { get; set; }
        /// <summary>
        /// ShowTimer, CanConfigureTimer, HasTimerCfg and IsConfigureTimerVisible are separate
        /// booleans, and none of them is derived from another here.
        /// </summary>
        public bool ShowTimer { get; set; }
        public bool CanConfigureTimer { get; set; }
        public bool HasTimerCfg { get; set; }
        public string ToolTipTimer { get; set; }
        public bool IsConfigureTimerVisible { get; set; }
    }

    /// <summary>
    /// Describes one matrix row with up to three captions, its group, function and equation text,
    /// and its tooltip.
    /// </summary>
    public class MatrixRowHeader
    {
        public string Caption1 { get; set; }
        public string Caption2 { get; set; }
        public string Caption3 { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
        public string FunctionName { get; set; }
        public string ItemName { get; set; }
        public string Equation { get; set; }
        public string Function { get; set; }
        public int Instance { get; set; }
        public string Node { get; set; }
        public string Type { get; set; }
        public string ItemValue { get; set; }
        public bool IsDerivative { get; set; }
        public bool CanSetType { get; set; }
        public string ToolTip { get; set; }
    }

    public class MatrixDataRow
    {
        /// <summary>
        /// Cells are held in list order, with no column index of their own.
        /// </summary>
        public List<MatrixStatus> Row { get; set; }
        public MatrixRowHeader RowHeader { get; set; }
    }
}
