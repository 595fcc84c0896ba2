/*
 * Provides the localized title for the analog channels window.
 */
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class AnalogChannelsWindowViewModel
    {
        public string Title
        {
            get { return Resources.Analog_Channels; }
        }
    }
}
