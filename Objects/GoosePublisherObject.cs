/*
 * Holds the settings of one GOOSE publisher as plain values, with no validation or conversion of
 * its own.
 */
namespace DR60Configurator.Objects
{
    public class GoosePublisherObject
    {
        public string NetworkInterface { get; set; }
        public string MessageName { get; set; }
        public string Description { get; set; }
        public string GooseID { get; set; }
        public string Dataset { get; set; }
        public string AppID { get; set; }
        /// <summary>
        /// AppID, MAC address and VLAN ID are stored as raw text, so their format is not checked
        /// here.
        /// </summary>
        public string MACAddress { get; set; }
        public string VLANID { get; set; }
        public int VLANPriority { get; set; }
        /// <summary>
        /// Minimum and maximum times are independent decimals, and nothing here keeps MinimumTime
        /// at or below MaximumTime.
        /// </summary>
        public decimal MinimumTime { get; set; }
        public decimal MaximumTime { get; set; }
        public bool Encoding { get; set; }
    }
}
