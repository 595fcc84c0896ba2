/*
 * Plain record of whether a named item is associated; Index is nullable, so an item can have no
 * index.
 */
using System;

namespace DR60Configurator.Objects
{
    /// <summary>
    /// IsAssociated is stored apart from Index and Input, and nothing here keeps them consistent
    /// with each other.
    /// </summary>
    public class DAAssociation
    {
        public string DAName { get; set; }
        public bool IsAssociated { get; set; }
        public Nullable<int> Index { get; set; }
        public string Input { get; set; }
    }
}
