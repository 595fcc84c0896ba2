namespace Components.GOOSE.Objects
{
    /// <summary>
    /// Class to encapsulate subscriber datasets
    /// </summary>
    public class GooseSubscriberObject
    {
        /// <summary>
        /// Gets or sets the index
        /// </summary>
        /// <value>
        ///  The index value.
        /// </value>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the index quality
        /// </summary>
        /// <value>
        ///  The quality index value.
        /// </value>
        public int IndexQuality { get; set; }

        /// <summary>
        /// Gets or sets the input
        /// </summary>
        /// <value>
        ///  The input value.
        /// </value>
        public string Input { get; set; }

        /// <summary>
        /// Gets or sets the external ref quality
        /// </summary>
        /// <value>
        ///  The quality external ref quality value.
        /// </value>
        public ExtRefObject ExtRefQuality { get; set; }

        /// <summary>
        /// Gets or sets the external ref
        /// </summary>
        /// <value>
        ///  The external ref value.
        /// </value>
        public ExtRefObject ExtRef { get; set; }
    }
}
