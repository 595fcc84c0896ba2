/*
 * One discovered device as display strings, filled by ProcessMessages and wrapped by
 * RowNetworkViewModel as a table row.
 */
namespace Components.IPRecoveryTool.Objects
{
    public class NetworkObject
    {
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }
        public string NetworkMask { get; set; }
        public string Broadcast { get; set; }
        public string Gateway { get; set; }
    }
}
