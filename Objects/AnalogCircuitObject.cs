/*
 * Plain data holder for one analog circuit: its identity, current and voltage input sets, and its
 * list of measures, with no behaviour of its own.
 */
using System.Collections.Generic;

namespace DR60Configurator.Objects
{
    public class AnalogCircuitObject
    {
        public int Instance { get; set; }
        public string LnClass { get; set; }
        public string Name { get; set; }
        public string Prefix { get; set; }
        public string Type { get; set; }
        public bool IsOpenDelta { get; set; }
        /// <summary>
        /// Current and voltage inputs share the InputsObject type and are held separately, so each
        /// may be null or enabled on its own.
        /// </summary>
        public InputsObject CurrentInputs { get; set; }
        public InputsObject VoltageInputs { get; set; }
        public List<MeasureObject> Measures { get; set; }
    }
}
