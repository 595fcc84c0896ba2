/*
 * Maps DNP3 object types to FC code strings and lists the point types handled: BinaryInput maps to
 * "ST", AnalogInput to "MX", and every other type to an empty string.
 */
namespace Components.DNP3.Util
{
    using System.Collections.Generic;

    public static class DNP3Point
    {
        public static string FC(DNP3ObjectType type)
        {
            switch (type)
            {
                case DNP3ObjectType.BinaryInput:
                    return "ST";
                case DNP3ObjectType.AnalogInput:
                    return "MX";
            }

            return string.Empty;
        }

        public static List<DNP3ObjectType> Types
        {
            get
            {
                return new List<DNP3ObjectType>()
                {
                    DNP3ObjectType.AnalogInput,
                    DNP3ObjectType.BinaryInput,
                };
            }
        }
    }
}
