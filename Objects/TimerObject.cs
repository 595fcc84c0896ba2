/*
 * Holds a timer's type with optional on and off values, where null means no value has been set.
 */
using DR60Configurator.Util;

namespace DR60Configurator.Objects
{
    public class TimerObject
    {
        public TimerType Type { get; set; }
        public int? OnValue { get; set; }
        public int? OffValue { get; set; }
    }
}
