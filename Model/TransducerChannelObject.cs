/*
 * Holds one generic sensor channel's editable state: its enabled flag, identity, name, unit, scale
 * and offset parameters, and the SCL logical node behind it.
 */
using DR60Configurator.Util;
using IEC61850.SCL;

namespace DR60Configurator.Model
{
    public class TransducerChannelObject
    {
        public bool Enabled { get; set; }
        public string Input { get; set; }
        public string Inst { get; set; }
        public string Name { get; set; }
        public string Prefix { get; set; }
        public string Unit { get; set; }
        public DAIParameter ScaleFactor { get; set; }
        public DAIParameter Offset { get; set; }
        public tLN LogicalNode { get; set; }
    }
}
