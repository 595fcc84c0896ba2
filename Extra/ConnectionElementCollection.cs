/*
 * Exposes add and clear on System.Configuration's element collection for ConnectionElement
 * entries.
 */
using System.Configuration;
using Components.Communication.Objects;

namespace DR60Configurator.Extra
{
    /// <summary>
    /// The saved connections of the SavedConnections section, keyed by name
    /// </summary>
    public class ConnectionElementCollection : ConfigurationElementCollection
    {
        public void Add(ConnectionElement connection)
        {
            BaseAdd(connection);
        }

        public void Clear()
        {
            BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            // The configuration system calls this to create an element for each entry it reads.
            return new ConnectionElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Entries are identified by their Key property, so two connections with the same key
            // count as the same element.
            return ((ConnectionElement)element).Key;
        }
    }
}
