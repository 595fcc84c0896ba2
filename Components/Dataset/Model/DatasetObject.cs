/*
 * Holds one dataset as plain settable properties with no behavior or validation. Parent links it
 * up to its IEDObject, and its lists hold its FCDA, DO and subnetwork entries.
 */
using System.Collections.Generic;

namespace Components.Dataset.Model
{
    public class DatasetObject
    {
        public IEDObject Parent { get; set; }
        /// <summary>
        /// Nothing here creates these lists, so each stays null until a caller assigns one.
        /// </summary>
        public List<FCDAObject> ListFCDA { get; set; }
        public List<DOObject> ListDOObject { get; set; } 
        public List<SubNetworkObject> SubNetWorks { get; set; }

        public string DatasetName { get; set; }
        public string DatasetDesc { get; set; }

        public string LDInst { get; set; }
        public string LNClass { get; set; }

        /// <summary>
        /// These addressing values are plain strings, so nothing here checks their format.
        /// </summary>
        public string MACAddress { get; set; }
        public string AppID { get; set; }
        public string VlanID { get; set; }
        public string VlanPriority { get; set; }

        public string GSEControlName { get; set; }
        public string GSEAppID { get; set; }
    }
}
