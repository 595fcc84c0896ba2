/*
 * Supplies only the localized heading for the recording tab and holds no state.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TabRecordingViewModel : ControlViewModelBase
    {
        public string RecordingLabel { get { return Resources.Recording; } }
    }
}
