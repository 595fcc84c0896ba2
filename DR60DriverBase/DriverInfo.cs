/*
 * Attribute placed on driver classes to give their device type and version; AbstractDriver reads
 * it at construction.
 */
using System;

namespace DR60DriverBase
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DriverInfo : Attribute
    {
        public Device.Type DeviceType
        {
            get;
            private set;
        }
        public decimal Version
        {
            get;
            private set;
        }

        public DriverInfo(Device.Type device, double version) : base()
        {
            DeviceType = device;
            // The double given in the attribute is stored as decimal here.
            Version = (decimal)version;
        }
    }
}
