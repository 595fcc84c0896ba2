/*
 * Wraps one named data object of a function node as an editable parameter. Its value, limits, step
 * and unit come from the active driver, and Save writes the formatted value back through that same
 * driver.
 */
using System.Linq;
using IEC61850.SCL;
using DR60Configurator.Objects;
using DR60Configurator.Extra;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Handles a parameter that is read and saved through the active driver.
    /// </summary>
    public class SDIParameter : ParameterBase
    {
        /// <summary>
        /// Stays null when the function node has no data object with the requested name.
        /// </summary>
        private tDOI node = null;
        public SDIParameter(tLN functionNode, string name, string doiName)
        {
            if (functionNode.DOI.FirstOrDefault(o => o.name == doiName) != null)
            {
                // When several data objects share the name, the first one is used.
                node = functionNode.DOI.Where(o => o.name == doiName).ToList()[0];

                ParameterObject param = SDIParameters.GetSDIParameter(Parameters.ActiveDriver, node);
                this.ParameterValue = param.Value;
                this.ParameterMin = param.Min;
                this.ParameterMax = param.Max;
                this.ParameterStep = param.StepSize;
                // The driver's "NO UNIT" marker, in any case, becomes an empty unit.
                if (param.Unit.ToUpper() == "NO UNIT")
                {
                    this.ParameterUnit = string.Empty;
                }
                else
                {
                    this.ParameterUnit = param.Unit;
                }

                this.ParameterName = name;
                // The format is derived after the value, limits and step are set, and the tooltip
                // is built from all of them.
                this.ParameterFormat = this.GetFormat();

                this.UpdateTooltip();
            }
            else
            {
                // Leaves the value, limits and node unset, so Save then passes a null node to the
                // driver.
                this.ParameterEnabled = false;
            }
        }

        public void Save()
        {
            SDIParameters.SaveSDIParameter(Parameters.ActiveDriver, node, this.ParameterValueFormatted);
        }
    }
}
