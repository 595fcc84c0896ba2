using DR60Configurator.Extra;
using DR60Configurator.Util.Properties;
using IEC61850.SCL;
using System.Globalization;
using System.Linq;

namespace DR60Configurator.Model
{
    /// <summary>
    /// A numeric setting kept in one DAI of the configuration: the setVal of a data object of a
    /// logical node, or a DAI inside an SDI of a data object.
    /// </summary>
    public class DAIParameter : ParameterBase
    {
        private tDAI node = null;

        /// <summary>
        /// Stored value = shown value x factor.
        /// </summary>
        private decimal factor = 1;

        /// <summary>
        /// The setVal of the data object doName of ln. With milliseconds the stored time (a "Tmms"
        /// object) is shown in seconds; unit then divides the shown value again, 60 showing
        /// seconds as minutes. The limits are minVal, maxVal and stepSize of the data object, or
        /// else of its type in the driver's data type templates, scaled the same way. A missing
        /// data object leaves the parameter disabled.
        /// </summary>
        public DAIParameter(tLN ln, string label, string doName, bool milliseconds, decimal unit = 1)
        {
            this.ParameterName = label;

            tDOI doi = ln.DOI?.FirstOrDefault(o => o.name == doName);
            node = doi?.DAI?.FirstOrDefault(o => o.name == "setVal");
            if (node == null)
            {
                this.ParameterEnabled = false;
                return;
            }

            factor = (milliseconds ? 1000 : 1) * unit;
            if (unit == 60)
            {
                this.ParameterUnit = Resources.Minute_Unit;
            }
            else if (milliseconds)
            {
                this.ParameterUnit = Components.LanguageResources.Properties.Resources.Second_Unit;
            }
            else
            {
                this.ParameterUnit = string.Empty;
            }

            string doType = Parameters.ActiveConfiguration?.SCLObject.Configuration.DataTypeTemplates?.LNodeType?
                .FirstOrDefault(o => o.id == ln.lnType)?.DO?.FirstOrDefault(o => o.name == doName)?.type;

            // The format follows the step; without one, a converted time keeps up to three
            // decimals instead of being rounded to whole seconds or minutes.
            this.ParameterStep = GetLimit(doi, doType, "stepSize") / factor;
            this.ParameterFormat = (this.ParameterStep == null && factor != 1) ? "0.###" : this.GetFormat();
            this.ParameterMin = GetLimit(doi, doType, "minVal") / factor;
            this.ParameterMax = GetLimit(doi, doType, "maxVal") / factor;
            this.ParameterValue = Parse(node.Val?.FirstOrDefault()?.Value) / factor;
        }

        /// <summary>
        /// The DAI daiName in the SDI sdiName of doi (e.g. GenSv.sVC.scaleFactor), shown as stored,
        /// without limits. A missing DAI leaves the parameter disabled.
        /// </summary>
        public DAIParameter(tDOI doi, string label, string sdiName, string daiName)
        {
            this.ParameterName = label;

            node = doi.SDI?.FirstOrDefault(o => o.name == sdiName)?.DAI?.FirstOrDefault(o => o.name == daiName);
            if (node == null)
            {
                this.ParameterEnabled = false;
                return;
            }

            // A float value is kept as read rather than rounded to the F0 of a parameter without
            // step.
            this.ParameterFormat = "G";
            this.ParameterValue = Parse(node.Val?.FirstOrDefault()?.Value);
        }

        /// <summary>
        /// Writes the value back into the DAI (invariant culture; a converted time is stored as a
        /// whole number). A disabled parameter or an empty value writes nothing.
        /// </summary>
        public void Save()
        {
            if (node == null || this.ParameterValue == null)
            {
                return;
            }

            decimal value = this.ParameterValue.Value * factor;
            node.Val[0].Value = (factor == 1 ? value : decimal.Round(value)).ToString(CultureInfo.InvariantCulture);
        }

        private static decimal? GetLimit(tDOI doi, string doType, string daName)
        {
            string value = doi.DAI?.FirstOrDefault(o => o.name == daName)?.Val?.FirstOrDefault()?.Value;
            if (string.IsNullOrEmpty(value) && doType != null)
            {
                value = Parameters.ActiveDriver.GetParameter(doType, daName, null);
            }

            return Parse(value);
        }

        private static decimal? Parse(string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : (decimal?)null;
        }
    }
}
