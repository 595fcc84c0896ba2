/*
 * Shared DNP3 helpers: listing every value of an enum, parsing a name into an enum with a
 * fallback, and deriving the DNP3 file path from a CID file path.
 */
namespace Components.DNP3.Util
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Utilities class.
    /// </summary>
    public static class Utilities
    {
        public static List<T> Enumerators<T>()
        {
            List<T> list = new List<T>();
            foreach (var value in Enum.GetValues(typeof(T)))
            {
                list.Add((T)value);
            }

            return list;
        }

        public static T ParseEnum<T>(string name, T defaultValue)
            where T : struct
        {
            T type;
            // Returns defaultValue when the name does not parse; Enum.TryParse also accepts
            // numeric strings.
            if (!Enum.TryParse<T>(name, out type))
            {
                return defaultValue;
            }

            return type;
        }

        public static string GetDNP3FileName(string cidFileName)
        {
            // Keeps the folder and base name and changes only the extension, so bay1.cid in a
            // folder becomes bay1.xml in the same folder.
            return Path.Combine(Path.GetDirectoryName(cidFileName), $"{Path.GetFileNameWithoutExtension(cidFileName)}.xml");
        }
    }
}
