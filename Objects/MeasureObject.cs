/*
 * Pairs a measure's identity and enabled state with a type value and a data object that holds
 * type-specific fields.
 */
using DR60Configurator.Util;

namespace DR60Configurator.Objects
{
    public class MeasureObject
    {
        /// <summary>
        /// Instance is a string here, while AnalogCircuitObject.Instance is an int.
        /// </summary>
        public string Instance { get; set; }
        public string LnClass { get; set; }
        public string Prefix { get; set; }
        public bool Enabled { get; set; }
        public MeasurementsType Type { get; set; }
        /// <summary>
        /// Declared as the abstract base, so this can hold any subclass, such as PMU, fault locator
        /// or sequence name data, or it can be null.
        /// </summary>
        public AbstractMeasureObject Data { get; set; }
    }
}
