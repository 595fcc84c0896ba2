/*
 * Defines three kinds of measure-specific data that share an empty abstract base, so
 * MeasureObject.Data can hold any one of them.
 */
namespace DR60Configurator.Objects
{
    public class PMUObject : AbstractMeasureObject
    {
        public string BaseId { get; set; }
        public string IntId { get; set; }
        public string FrequenceReference { get; set; }
    }

    public class ImpedanceFaultLocatorObject : AbstractMeasureObject
    {
        /// <summary>
        /// Line length and the R0, X0, R1 and X1 values are stored as given, with no range checks.
        /// </summary>
        public decimal Length { get; set; }
        public decimal R0 { get; set; }
        public decimal X0 { get; set; }
        public decimal R1 { get; set; }
        public decimal X1 { get; set; }
    }

    /// <summary>
    /// Holds one display name for each positive, negative and zero sequence component of current
    /// and voltage.
    /// </summary>
    public class SequenceNamesObject : AbstractMeasureObject
    {
        public string PositiveSequenceCurrentName { get; set; }
        public string NegativeSequenceCurrentName { get; set; }
        public string ZeroSequenceCurrentName { get; set; }
        public string PositiveSequenceVoltageName { get; set; }
        public string NegativeSequenceVoltageName { get; set; }
        public string ZeroSequenceVoltageName { get; set; }
    }

    /// <summary>
    /// Has no members and only provides a common type for the data classes above.
    /// </summary>
    public abstract class AbstractMeasureObject
    {
    }
}
