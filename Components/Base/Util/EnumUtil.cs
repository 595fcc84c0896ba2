using System;
using System.Collections.Generic;

namespace Components.Base.Util
{
    /// <summary>
    /// Util class for Enumerations
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// Converts Enumeration to List 
        /// </summary>
        /// <typeparam name="T">IS THE TYPE OF THE ENUMERATION </typeparam>
        /// <returns>List of Enumeration</returns>
        public static List<T> Enumerators<T>()
        {
            List<T> values = new List<T>();

            foreach (var enumValue in Enum.GetValues(typeof(T)))
            {
                values.Add((T)enumValue);
            }
            return values;
        }

        /// <summary>
        /// Converts a string to an Enumeration
        /// </summary>
        /// <typeparam name="T">Enumerator Type</typeparam>
        /// <param name="name">Name of the Enumeration</param>
        /// <param name="defaultValue"> Default value if name of Enumeration is not found</param>
        /// <returns></returns>
        public static T ParseEnum<T>(string name, T defaultValue) where T : struct
        {
            T value;
            return Enum.TryParse(name, out value) ? value : defaultValue;
        }
    }
}
