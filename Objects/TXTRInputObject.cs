/*
 * Describes one input by class, instance and prefix, with its nominal value, frequency, ratio,
 * compensation and synthesis data.
 */
namespace DR60Configurator.Objects
{
    public class TXTRInputObject
    {
        public string LnClass { get; set; }
        public string Instance { get; set; }
        public string Prefix { get; set; }
        public decimal NominalValue { get; set; }
        public decimal Frequency { get; set; }
        public decimal Ratio { get; set; }
        public decimal Compensation { get; set; }
        /// <summary>
        /// SynthId goes with IsSynthesized, but nothing here ties the two together.
        /// </summary>
        public bool IsSynthesized { get; set; }
        public int SynthId { get; set; }
        public int DataAddr { get; set; }
    }
}
