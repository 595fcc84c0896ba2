/*
 * Holds one DO entry as plain settable properties, linked up to an FCDAObject and down to its
 * DAObject children.
 */
using System.Collections.Generic;

namespace Components.Dataset.Model
{
    public class DOObject
    {
        public FCDAObject Parent { get; set; }
        public string DOPath { get; set; }
        public string FC { get; set; }
        public string Type { get; set; }
        public int? Count { get; set; }
        /// <summary>
        /// Nothing here creates this list, so it is null until assigned.
        /// </summary>
        public List<DAObject> ListDA { get; set; }
    }
}
