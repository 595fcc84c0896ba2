/*
 * Creates SCL logical nodes for current (TCTR) and voltage (TVTR) inputs, looking up the requested
 * instance in the active driver's input lists and returning null when no input has that instance.
 */
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60DriverBase;
using IEC61850.SCL;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class AnalogCircuitsRowViewModel
    {
        public List<tLN> GetAllInputs()
        {
            return AnalogCircuits.GetAllInputs();
        }

        public tLN CreateTCTR(int inst, string prefix)
        {
            TXTRInputObject obj = Parameters.ActiveDriver.CurrentInputs.FirstOrDefault(o => o.Instance == inst.ToString());
            // The secondary nominal current comes from the board model picked by the configuration
            // model and prefix, and is worked out even when no input matches.
            decimal secondaryValue = DriverUtility.GetSecondaryNominalCurrentValue(DriverUtility.GetBoardModel(Parameters.ActiveConfiguration.Model, prefix));

            return (obj == null) ? null : TCTRInput.Create(inst, obj.DataAddr, prefix, secondaryValue);
        }

        public tLN CreateTVTR(int inst, string prefix)
        {
            TXTRInputObject obj = Parameters.ActiveDriver.VoltageInputs.FirstOrDefault(o => o.Instance == inst.ToString());

            return (obj == null) ? null : TVTRInput.Create(inst, obj.DataAddr, prefix);
        }
    }
}
