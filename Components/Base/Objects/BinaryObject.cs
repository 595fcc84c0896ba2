using IEC61850.SCL;

namespace Components.Base.Objects
{
    /// <summary>
    /// A binary data object with its user label, kept in the description of its DOI
    /// </summary>
    public class BinaryObject
    {
        private readonly tDOI node;

        public BinaryObject(tDOI node, int index)
        {
            this.node = node;
            Index = index;
            Input = node.name;
            UserLabel = node.desc;
        }

        public int Index { get; set; }

        public string Input { get; set; }

        public string UserLabel { get; set; }

        /// <summary>
        /// True when the last Save changed the label in the DOI
        /// </summary>
        public bool UserLabelChanged { get; set; }

        /// <summary>
        /// Writes the user label back into the DOI
        /// </summary>
        public void Save()
        {
            UserLabelChanged = (node.desc ?? string.Empty) != (UserLabel ?? string.Empty);
            node.desc = UserLabel;
        }
    }
}
