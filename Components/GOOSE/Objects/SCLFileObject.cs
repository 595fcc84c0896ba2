namespace Components.GOOSE.Objects
{
    /// <summary>
    /// Class to encapsulate the filepath and the file exists info
    /// </summary>
    public class SCLFileObject
    {
        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets a value indicating whether [file exists].
        /// </summary>
        /// <value>
        /// <c>true</c> if [file exists]; otherwise, <c>false</c>.
        /// </value>
        public bool FileExists { get; set; }
    }
}
