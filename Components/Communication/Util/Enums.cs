namespace Components.Communication.Util
{
    /// <summary>
    /// Values follow declaration order; reordering changes each member's number.
    /// </summary>
    public enum CommunicationProtocol
    {
        Ethernet,
        Serial,
        // Names used by callers, aliases of the members above.
        SSH = Ethernet,
        TCP = Ethernet,
        TCP_IP = Ethernet
    }

    public enum NetworkRedundancyType
    {
        None,
        PRP,
        Failover,
        // Names used by callers, aliases of the members above.
        NONE = None,
        No_Redundancy = None,
        REDUNDANCY_DISABLED = None,
        NET_RED_HA = None,
        HSRPRP = PRP,
        PBSTP = Failover,
        FailOver = Failover
    }
}
