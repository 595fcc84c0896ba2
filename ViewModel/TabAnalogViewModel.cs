/*
 * Supplies the analog tab's labels and shows its circuit and sensor subtabs only when the hardware
 * reports analog or transducer inputs respectively.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TabAnalogViewModel : ControlViewModelBase
    {
        public string AnalogLabel
        {
            get { return Resources.Analog; }
        }
        public string AnalogCircuitsLabel
        {
            // Produces the bay arrangement text followed by (MMXU/MMXN).
            get { return string.Format("{0} ({1}/{2})", Resources.Bay_Arrangement, "MMXU", "MMXN"); }
        }
        public string TransducerChannelsLabel
        {
            get { return string.Format("{0} ({1})", Resources.Generic_Sensors, "TGSN"); }
        }

        /// <summary>
        /// Both flags read Parameters.Hardware on each call, so the owner calls this after the
        /// hardware changes to make bindings query them again.
        /// </summary>
        public void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(this.IsAnalogCircuitsTabVisible));
            RaisePropertyChanged(nameof(this.IsTransducerChannelsTabVisible));
        }

        public bool IsAnalogCircuitsTabVisible
        {
            get
            {
                return Parameters.Hardware.AnalogInputs > 0;
            }
        }

        public bool IsTransducerChannelsTabVisible
        {
            get
            {
                return Parameters.Hardware.TransducerInputs > 0;
            }
        }
    }
}
