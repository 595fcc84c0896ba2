/*
 * Node of a tree of measure entries, holding child and parent references, a label, a type,
 * nullable flags, and a list of measure names.
 */
using System;
using System.Collections.Generic;

namespace DR60Configurator.Objects
{
    public class MeasuresHierarchicalObject
    {
        /// <summary>
        /// Children and Parent are set on their own, so nothing here keeps a child's Parent
        /// pointing back to the node that lists it.
        /// </summary>
        public List<MeasuresHierarchicalObject> Children { get; set; }
        public MeasuresHierarchicalObject Parent { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Nullable booleans let a node hold true, false or no value.
        /// </summary>
        public bool? Enabled { get; set; }
        public bool? CanChanged { get; set; }
        /// <summary>
        /// Stored separately from Measures, so it is not computed from Measures.Count.
        /// </summary>
        public int NumberOfMeasures { get; set; }
        public List<string> Measures { get; set; }
    }
}
