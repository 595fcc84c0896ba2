namespace DR60DriverBase
{
    /// <summary>
    /// Subclasses report their counts through AbstractDriver.Hardware; by default every count is
    /// zero.
    /// </summary>
    public class HardwareInfo
    {
        /// <summary>
        /// Quantity of analog Input (3i 1v etc)
        /// </summary>
        public int AnalogInputs { get; set; }

        /// <summary>
        /// Quantity of Binary Input
        /// </summary>
        public int BinaryInputs { get; set; }

        /// <summary>
        /// Quantity of transducer inputs.
        /// </summary>
        public int TransducerInputs{ get; set; }

        public HardwareInfo()
        {
            this.AnalogInputs = 0;
            this.BinaryInputs = 0;
            this.TransducerInputs = 0;

        }
    }
}
