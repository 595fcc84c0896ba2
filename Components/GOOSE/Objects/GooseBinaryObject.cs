using System;
using Components.Base.Objects;
using Components.GOOSE.Util;
using IEC61850.SCL;

namespace Components.GOOSE.Objects
{
    /// <summary>
    /// Class to encapsulate the data of a GOOSE Binary
    /// </summary>
    public class GooseBinaryObject : BinaryObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets the selected State
        /// </summary>
        /// <value>
        /// Enum value for goose input
        /// </value>
        public GooseInputState SelectedState { get; set; }


        /// <summary>
        /// Gets or sets the state attribute to know if it was changed or not.
        /// </summary>
        /// <value>
        ///  The value of State changed property.
        /// </value>
        public bool SelectedStateChanged { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GooseBinaryObject"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="index">The index.</param>
        public GooseBinaryObject(tDOI node, int index)
            : base(node, index)
        {
            // The DOI name becomes the input label, replacing anything the base constructor set.
            Input = node.name;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>state</returns>
        public GooseInputState GetState(string state)
        {
            // Unknown, null or lower-case text such as "on" falls back to LATEST, so a stored
            // state always maps to some value.
            var value = GooseInputState.LATEST;
            switch (state)
            {
                // Only the exact upper-case text of the shared constants matches.
                case Constants.ON:
                    value = GooseInputState.ON;
                    break;
                case Constants.OFF:
                    value = GooseInputState.OFF;
                    break;
                case Constants.LATEST:
                    value = GooseInputState.LATEST;
                    break;
                default:
                    break;
            }

            return value;
        }
        #endregion

    }
}
