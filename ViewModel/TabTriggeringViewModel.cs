/*
 * Supplies the triggering tab's labels and shows the thresholds subtab when the hardware has any
 * analog or transducer inputs.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TabTriggeringViewModel : ControlViewModelBase
    {
        public string TriggeringLabel
        {
            get { return Resources.Triggering; }
        }
        public string ThresholdsLabel
        {
            // Produces the thresholds text followed by (RADR).
            get { return string.Format("{0} ({1})", Resources.Thresholds, "RADR"); }
        }
        public string EquationsLabel
        {
            get { return Resources.Equations; }
        }
        public string LogicMatrixLabel
        {
            get { return Resources.Matrix; }
        }

        public bool IsThresholdsTabVisible
        {
            get
            {
                DR60DriverBase.HardwareInfo hardware = Parameters.Hardware;
                // Either count above zero is enough, e.g. zero analog and two transducer inputs
                // still shows the tab.
                return hardware.AnalogInputs > 0 || hardware.TransducerInputs > 0;
            }
        }

        /// <summary>
        /// Call after the hardware changes so bindings re-read the input counts.
        /// </summary>
        public void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(this.IsThresholdsTabVisible));
        }
    }
}
