/*
 * Exposes three localized captions for the general tab and the SCL header of the active
 * configuration. The captions come from two resource sets, the configurator's own and the shared
 * language resources.
 */
using Components.Base.ViewModel;
using Components.LanguageResources.Properties;
using DR60Configurator.Model;
using DR60Configurator.Util;
using IEC61850.SCL;

namespace DR60Configurator.ViewModel
{
    public class TabGeneralViewModel : ControlViewModelBase
    {
        public string GeneralLabel
        {
            get
            {
                return DR60Configurator.Util.Properties.Resources.General;
            }
        }

        public string PhysicalDeviceLPHDLabel
        {
            get
            {
                return DR60Configurator.Util.Properties.Resources.Physical_Device_LPHD;
            }
        }

        public string ConfigurationHistoryLabel
        {
            get
            {
                return Resources.Configuration_History;
            }
        }

        public tHeader GetHeader()
        {
            // Returns null while no configuration is active, so callers and bindings have to allow
            // for a missing header.
            if (Parameters.ActiveConfiguration == null)
                return null;
            else
                return Parameters.ActiveConfiguration.Header();
        }
    }
}
