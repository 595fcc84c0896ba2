namespace DR60Configurator.Util
{
    /// <summary>
    /// Logical device and node names of the communication model
    /// </summary>
    public static class ModelConstants
    {
        public const string DEVICE_BSE = "BSE";
        public const string CLASS_LSRL = "LSRL";
    }

    /// <summary>
    /// Access point names of the Ethernet ports
    /// </summary>
    public static class PhisicalPortConstants
    {
        public const string PORT_ETH0 = "ETH0";
        public const string PORT_ETH1 = "ETH1";
    }
}
