namespace Components.GOOSE.Util
{
    /// <summary>
    /// Defines a GOOSE Input state.
    /// </summary>
    public enum GooseInputState
    {
        /// <summary>
        /// Numeric values are fixed; LATEST is the zero default.
        /// </summary>
        LATEST = 0,
        ON = 1,
        OFF = 2
    }
}
