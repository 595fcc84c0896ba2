/*
 * Holds one subnetwork's name and addressing strings, plus the IEDObject instances it contains.
 */
using System.Collections.Generic;

namespace Components.Dataset.Model
{
    public class SubNetworkObject
    {
        public string Name { get; set; }
        public string AppID { get; set; }
        public string MACAddress { get; set; }
        public string VlanID { get; set; }
        public string VlanPriority { get; set; }
        /// <summary>
        /// This list is null until assigned, and a walk through IEDs, their datasets and
        /// SubNetWorks can come back here.
        /// </summary>
        public List<IEDObject> IEDs { get; set; }
    }
}
