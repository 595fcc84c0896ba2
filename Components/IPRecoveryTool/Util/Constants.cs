/*
 * Protocol values written into the query package, and the ports whose value selects the reply
 * decoder in Communication; the shorts are byte-swapped before sending.
 */
namespace Components.IPRecoveryTool.Util
{
    public static class Constants
    {
        #region Constants
        public const short MAGIC_NUMBER = 0x57A2;
        public const short PROTOCOL_VERSION = 1;
        public const short DEVICE_QUERY = 1;
        public const int DR60_PORT_4220 = 4220;
        public const int DR60_PORT_4221 = 4221;
        public const int MU320_PORT_4230 = 4230;
        public const int MU320_PORT_4231 = 4231;
        public const int ANSWER_SIZE = 60;
        #endregion
    }
}
