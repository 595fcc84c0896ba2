/*
 * Holds an enum of device types; its only member is DR60.
 */
using System;

namespace Components.ReportConfig.Util
{
    public static class Device
    {
        public enum Type { DR60 }
    }
}
