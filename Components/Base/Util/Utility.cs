using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Components.Base.Properties;

namespace Components.Base.Util
{
    /// <summary>
    /// Utility class for common XmlNode methods
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Item Source for Host combobox.
        /// Uses Linq to generate list of 0-23 in increment of 1.       
        /// </summary>
        /// <returns>List of possible values</returns>
        public static List<int> HourItemsSource()
        {
            return Enumerable.Range(0, 24).ToList();
        }

        /// <summary>
        /// Item Source for Minute combox box
        /// Uses linq to generate list of 0-59 in increments of 1
        /// </summary>
        /// <returns></returns>
        public static List<int> MinuteItemsSource()
        {
            return Enumerable.Range(0, 60).ToList();
        }

        #region Parameter Validation
        private static readonly string SALT = "SALT_PLACEHOLDER";
        /// <summary>
        /// IP Address Validation
        /// </summary>
        /// <param name="text">String that is the IP Addresss</param>
        /// <returns>Valid or invalid IP Address</returns>
        public static bool ValidateIpAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            // Exactly four dot-separated parts are required; "1.2.3" and "1.2.3.4.5" are rejected.
            var numbers = text.Split('.');

            if (numbers.Length != 4)
            {
                return false;
            }

            int number = -1;
            foreach (var n in numbers)
            {
                try
                {
                    // An empty or non-numeric part such as in "1..2.3" throws here and is reported
                    // as invalid.
                    number = int.Parse(n);
                }
                catch
                {
                    return false;
                }

                if (number < 0 || number > 255)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validate the VLAN ID
        /// </summary>
        /// <param name="text">VLAN ID</param>
        /// <returns>Valid or Invalid</returns>
        public static bool ValidateVlanId(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            int number = 0;

            // Both bounds are inclusive; unparsable text fails TryParse and returns false.
            return int.TryParse(text, out number) && (number >= Constants.VLAN_ID_DECIMAL_MIN && number <= Constants.VLAN_ID_DECIMAL_MAX);
        }

        /// <summary>
        /// Validate the VLAN PRIORITY
        /// </summary>
        /// <param name="text">VLAN Priority</param>
        /// <returns>Valid or Invalid</returns>
        public static bool ValidateVlanPriority(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            int number = 0;

            return int.TryParse(text, out number) && (number >= Constants.VLAN_PRIORITY_MIN && number <= Constants.VLAN_PRIORITY_MAX);
        }

        /// <summary>
        /// Validate the APP ID
        /// </summary>
        /// <param name="text">APP ID value</param>
        /// <returns>Valid or Invalid</returns>
        public static bool ValidateAppId(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // The '^' anchor is removed from HEXA_PATTERN so it can follow HEXA_PREFIX; {1,4}
            // applies to the pattern's last element.
            var regex = new Regex(string.Format(@"{0}{1}", Constants.HEXA_PREFIX, Constants.HEXA_PATTERN.Replace("^", string.Empty) + "{1,4}"));

            //Is the pattern a match?
            return regex.IsMatch(text);
        }

        /// <summary>
        /// Validate the MAC Address of the computer
        /// </summary>
        /// <param name="text">MAC Address of the computer</param>
        /// <returns>Valid or Invalid</returns>
        public static bool ValidateMACAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // Six hyphen-separated hex pairs, e.g. 00-1A-2B-3C-4D-5E.
            var regex = new Regex(@"([0-9a-fA-F][0-9a-fA-F]-){5}([0-9a-fA-F][0-9a-fA-F])");

            //Is the pattern a match?
            return regex.IsMatch(text);
        }

        /// <summary>
        /// this method search the available ports and return it in a dictionary
        /// </summary>
        /// <returns>Dictionary of available ports.</returns>
        public static Dictionary<int, string> GetCOMPortNames()
        {
            var dictionary = new Dictionary<int, string>();
            var ports = SerialPort.GetPortNames().ToList();

            foreach (var port in ports)
            {
                // The number after "COM" becomes the key, e.g. "COM3" gives 3; a repeated number
                // makes Add throw.
                int id = Convert.ToInt32(port.Substring(port.ToUpper().IndexOf(@"COM", StringComparison.Ordinal) + 3));
                dictionary.Add(id, port);
            }
            return dictionary;
        }

        /// <summary>
        /// Returns the lowercase 32-character hex digest; with useSalt, that hex text plus SALT is
        /// hashed again.
        /// </summary>
        public static string GetMd5Hash(string fileName, bool useSalt = false)
        {
            var file = File.OpenRead(fileName);
            file.Position = 0;
            var md5 = MD5.Create();
            var result = BitConverter.ToString(md5.ComputeHash(file)).Replace(@"-", string.Empty).ToLower();
            file.Close();
            if (useSalt)
                result = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}{1}", result, SALT))))
                    .Replace(@"-", string.Empty).ToLower();
            return result;
        }

        /// <summary>
        /// Always compares against the salted hash, case-sensitively, so the stored value must be
        /// lowercase hex; a missing file gives false.
        /// </summary>
        public static bool CheckFileHash(string configFile, string hash)
        {
            try
            {
                var value = GetMd5Hash(configFile, true);
                return hash == value;
            }
            catch
            {
                return false;
            }
        }

        public static object GetPropValue(object src, string propName)
        {
            // GetProperty returns null for an unknown name, so this throws NullReferenceException.
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }

        public static void SetPropValue(object src, string propName, object valueText)
        {
            // No type conversion is done; the value must already be assignable to the property
            // type.
            src.GetType().GetProperty(propName).SetValue(src, valueText);
        }

        /// <summary>
        /// Valida name
        /// </summary>
        /// <param name="name">name to validate</param>
        public static void ValidateName(string name)
        {
            Regex regexName = new Regex(Constants.NAME_PATTERN);
            // Throws when the pattern matches, so NAME_PATTERN describes forbidden characters;
            // Data tells the caller which field failed.
            if (regexName.IsMatch(name))
            {
                throw new Exception(string.Format("{0}: {1}\r\n{2}", Base.Properties.Resources.Parameter, name, Base.Properties.Resources.Invalid_characters))
                {
                    Data = { { Constants.PARAMETER_NAME, Base.Util.Constants.NAME_LABEL } }
                };
            }
        }

        /// <summary>
        /// Converts a unicode hexadecimal string to a string
        /// </summary>
        /// <param name="hexString">The unicode hex string</param>
        /// <returns>A string</returns>
        public static string UnicodeHexToString(string hexString)
        {
            // Each space-separated token is parsed in base HEXA_BASE and cast to one UTF-16 char.
            return new string(hexString
                         .Split(' ')
                         .Select(hex => (char)Convert.ToInt32(hex, Constants.HEXA_BASE))
                         .ToArray());
        }

        /// <summary>
        /// Convert to hexadecimal
        /// </summary>
        /// <param name="value">Decimal to convert</param>
        /// <returns>decimal in hexa</returns>
        public static string ConvertToHexa(string value)
        {
            // Non-numeric text throws FormatException; null converts to 0.
            return ConvertToHexa(Convert.ToInt32(value));
        }

        /// <summary>
        /// Convert to hexadecimal
        /// </summary>
        /// <param name="value">Decimal to convert</param>
        /// <returns>decimal in hexa</returns>
        public static string ConvertToHexa(int value)
        {
            // Uppercase and unpadded, e.g. 255 gives HEXA_PREFIX followed by "FF".
            return string.Format("{0}{1:X}", Constants.HEXA_PREFIX, value);
        }

        #endregion
    }
}
