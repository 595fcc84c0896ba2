namespace Components.DNP3.Util
{
    using System.Collections.Generic;

    /// <summary>
    /// Control the accepted DNP3Event class for the outstation
    /// </summary>
    public static class DNP3EventClass
    {
        public enum Type
        {
            /// <summary>
            /// Starts at 1 so each value equals the class number. Callers subtract 1 to get array
            /// indexes.
            /// </summary>
            Class1 = 1,
            Class2,
            Class3
        }

        public static List<Type> Types
        {
            get
            {
                return Utilities.Enumerators<Type>();
            }
        }
    }
}
