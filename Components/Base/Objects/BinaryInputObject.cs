namespace Components.Base.Objects
{
    /// <summary>
    /// One binary input: its data object, user name, debounce time (ms), polarity (1 = inverted)
    /// and voltage level (24 or 250 V)
    /// </summary>
    public class BinaryInputObject
    {
        public string Input { get; set; }

        public string Name { get; set; }

        public decimal DebouncingTime { get; set; }

        public short Polarity { get; set; }

        public int Level { get; set; }
    }
}
