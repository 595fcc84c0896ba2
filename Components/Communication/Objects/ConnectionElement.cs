/*
 * Describes one configuration-file entry pairing a Name with an IPAddress. Both are read from and
 * written to the ConfigurationElement's property store and default to empty strings.
 */
using System.Configuration;

namespace Components.Communication.Objects
{
    public class ConnectionElement : ConfigurationElement
    {
        [ConfigurationProperty("Name", DefaultValue = "")]
        public string Name
        {
            get
            {
                return (string) this["Name"];
            }
            set
            {
                this["Name"] = value;
            }
        }

        [ConfigurationProperty("IPAddress", DefaultValue = "")]
        public string IPAddress
        {
            get
            {
                return (string) this["IPAddress"];
            }
            set
            {
                this["IPAddress"] = value;
            }
        }

        /// <summary>
        /// Key returns Name unchanged.
        /// </summary>
        internal string Key => Name;
    }

}
