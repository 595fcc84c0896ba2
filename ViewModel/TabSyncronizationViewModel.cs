/*
 * Supplies only the localized synchronization heading for its tab and holds no other state.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TabSyncronizationViewModel : ControlViewModelBase
    {
        public string SynchronizationLabel { get { return Resources.Synchronization; } }
    }
}
