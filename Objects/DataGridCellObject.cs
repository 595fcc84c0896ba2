/*
 * Describes one cell of a data grid by its column and row position, its group and function text,
 * and two header flags.
 */
using System.Collections.Generic;

namespace DR60Configurator.Objects
{
    public class DataGridCellObject
    {
        public int Column { get; set; }
        public int Row { get; set; }
        public string Group { get; set; }
        public string FunctionName { get; set; }
        public string Function { get; set; }
        public bool IsGroupHeader { get; set; }
        public bool IsHeader { get; set; }
        /// <summary>
        /// Groups is a list of object, so entries are untyped and callers must cast them.
        /// </summary>
        public List<object> Groups { get; set; }
    }
}
