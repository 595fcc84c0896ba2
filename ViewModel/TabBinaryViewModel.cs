/*
 * Supplies the binary tab's labels and shows the binary inputs subtab only when the hardware
 * reports at least one binary input.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TabBinaryViewModel : ControlViewModelBase
    {
        public string BinaryLabel
        {
            get { return Resources.Binary; }
        }
        public string BinaryInputsLabel
        {
            get { return Resources.Binary_Inputs; }
        }
        public string GooseInputsLabel
        {
            get { return Resources.Goose_Inputs; }
        }

        public bool IsBinaryInputsTabVisible
        {
            get
            {
                return Parameters.Hardware.BinaryInputs > 0;
            }
        }

        /// <summary>
        /// Call after the hardware changes so bindings re-read the binary input count.
        /// </summary>
        public void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(this.IsBinaryInputsTabVisible));
        }
    }
}
