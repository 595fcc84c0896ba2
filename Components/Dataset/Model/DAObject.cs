/*
 * Holds one DA entry as plain settable properties with no behavior; Parent links it up to its
 * owning FCDAObject.
 */
namespace Components.Dataset.Model
{
    public class DAObject
    {
        public FCDAObject Parent { get; set; }
        public string DAName { get; set; }
        public string FC { get; set; }
        public string BType { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// These nullable counters and indexes stay null until a caller sets them.
        /// </summary>
        public int? Count { get; set; }
        public int? Index { get; set; }
        public int? BooleanIndex { get; set; }
        public int? QualityIndex { get; set; }
    }
}
