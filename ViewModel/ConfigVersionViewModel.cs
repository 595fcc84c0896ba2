/*
 * Holds the choices for a configuration-version picker whose version-to-label dictionary comes
 * from the caller. The last entry in the dictionary's enumeration order is preselected, and Close
 * ends the dialog with a true result.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util.Properties;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class ConfigVersionViewModel : ControlViewModelBase
    {
        private Dictionary<decimal, string> configVersionItemSource;
        private KeyValuePair<decimal, string> configVersion;

        //Labels
        public string ConfigurationVersionTitle
        {
            get { return Resources.Configuration_Version; }
        }
        public string VersionLabel
        {
            get { return Resources.Version; }
        }

        //Variables
        public Dictionary<decimal, string> ConfigVersionItemSource { get { return configVersionItemSource; } }
        public KeyValuePair<decimal, string> ConfigVersion
        {
            get { return configVersion; }
            set
            {
                configVersion = value;
                RaisePropertyChanged("ConfigVersion");
            }
        }

        public ConfigVersionViewModel(Dictionary<decimal, string> configVersionItems)
        {
            configVersionItemSource = configVersionItems;
            // The field is written directly, so no change is raised. An empty dictionary makes
            // Last throw, so the caller must pass at least one entry.
            configVersion = configVersionItemSource.Last();
        }

        public void Close()
        {
            RaiseCloseRequested(true);
        }
    }
}
