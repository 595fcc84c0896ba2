/*
 * Configuration section that holds the saved connections as an unnamed default collection of
 * ConnectionElement entries, placed directly inside the section's element.
 */
using System.Configuration;

namespace DR60Configurator.Extra
{
    public class SavedConnection : ConfigurationSection
    {
        static SavedConnection()
        {
            // A single property, registered both in the static property collection and as the
            // default collection.
            _connectionsInfo = new ConfigurationProperty(null, typeof(ConnectionElementCollection),
                null, ConfigurationPropertyOptions.IsDefaultCollection);
            _properties = new ConfigurationPropertyCollection();
            _properties.Add(_connectionsInfo);
        }

        private static readonly ConfigurationProperty _connectionsInfo;
        private static readonly ConfigurationPropertyCollection _properties;

        [ConfigurationProperty("", Options = ConfigurationPropertyOptions.IsDefaultCollection)]
        public ConnectionElementCollection Connections => (ConnectionElementCollection) this[_connectionsInfo];
    }
}
