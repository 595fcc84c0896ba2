namespace Components.Communication.Util
{
    /// <summary>
    /// Values follow declaration order; reordering changes each member's number.
    /// </summary>
    public enum CommunicationProtocol
    {
        Ethernet,
        Serial
    }

    public enum NetworkRedundancyType
    {
        None,
        PRP,
        Failover
    }
}
