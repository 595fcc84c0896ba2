using System;
using Components.Base.Objects;

namespace Components.GOOSE.Objects
{
    /// <summary>
    /// Class that encapsulate DA path associated to a GOOSE input
    /// </summary>
    public class DAAssociation
    {
        /// <summary>
        /// Gets or sets the DA Name
        /// </summary>
        /// <value>
        /// The value of DA Name property.
        /// </value>
        public string DAName { get; set; }

        /// <summary>
        /// Gets or sets the Is Associated
        /// </summary>
        /// <value>
        ///  The value of Is Associated property.
        /// </value>
        public bool IsAssociated { get; set; }

        /// <summary>
        /// Gets or sets the Index
        /// </summary>
        /// <value>
        ///  The value of Index property.
        /// </value>
        public Nullable<int> Index { get; set; }

        /// <summary>
        /// Gets or sets the Input
        /// </summary>
        /// <value>
        ///  The value of Input property.
        /// </value>
        public string Input { get; set; }
    }
}
