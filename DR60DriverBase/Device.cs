/*
 * Holds the device type enum used by DriverInfo and IDriver.
 */
namespace DR60DriverBase
{
    public static class Device
    {

        public enum Type
        {
            DR60
        }
    }
}
