/*
 * Describes one set of inputs (current or voltage) for a circuit: an enabled flag, a nominal value
 * with its own validity flag, a wiring type, and an IEC 61850 SCL node per phase and neutral.
 */
using IEC61850.SCL;
using System.Collections.Generic;

namespace DR60Configurator.Objects
{
    public class InputsObject
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// The validity flag is set separately and is not computed from NominalValue.
        /// </summary>
        public bool IsNominalValueValid { get; set; }
        public decimal NominalValue { get; set; }
        public string WiringType { get; set; }
        public tLN PhaseA { get; set; }
        public tLN PhaseB { get; set; }
        public tLN PhaseC { get; set; }
        public tLN Neutral { get; set; }
        /// <summary>
        /// Each phase and the neutral has its own string-to-string dictionary next to its tLN
        /// property, so the four choices are held independently.
        /// </summary>
        public Dictionary<string, string> ItemsSourcePhaseA { get; set; }
        public Dictionary<string, string> ItemsSourcePhaseB { get; set; }
        public Dictionary<string, string> ItemsSourcePhaseC { get; set; }
        public Dictionary<string, string> ItemsSourceNeutral { get; set; }
    }
}
