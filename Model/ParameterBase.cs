/*
 * Holds one numeric setting with optional bounds and step, and keeps its value rounded to a
 * display format derived from the step. Writes go through ParameterValueFormatted, which parses
 * the text, formats it and parses it back, so the stored value keeps only the decimals the format
 * allows. Bounds feed an automatic range tooltip. Validate checks value, range and step, then
 * either throws or falls back to the minimum.
 */
using DR60Configurator.Extra;
using DR60Configurator.Util.Properties;
using System;

namespace DR60Configurator.Model
{
    public class ParameterBase
    {
        private string parameterTooltip = null;
        private decimal? parameterValue = null;
        private decimal? parameterMin = null;
        private decimal? parameterMax = null;
        private decimal? parameterStep = null;
        private int parameterPrecision;
        
        public bool? ParameterEnabled { get; set; }
        public String ParameterName { get; protected set; }
        /// <summary>
        /// The setter stores nothing itself: it forwards value.ToString() to
        /// ParameterValueFormatted. A null value becomes an empty string, which clears the stored
        /// value, and an unchanged value is skipped.
        /// </summary>
        public virtual decimal? ParameterValue 
        {
            get
            {
                return this.parameterValue;
            }
            set
            {
                if (this.parameterValue != value)
                {
                    this.ParameterValueFormatted = value.ToString();
                }
            }
        }
        /// <summary>
        /// Reading this also rewrites the stored value at the current format's precision. For
        /// example, under F0 a stored 12.4 is returned as "12" and stored as 12. Text that fails to
        /// parse leaves the old value in place, and both parsing and formatting follow the current
        /// culture.
        /// </summary>
        public String ParameterValueFormatted 
        {
            get
            {
                if (this.ParameterValue.HasValue)
                {
                    string strFormatted = this.parameterValue.Value.ToString(this.ParameterFormat);
                    this.parameterValue = decimal.Parse(strFormatted);
                    return strFormatted;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    this.parameterValue = null;
                }
                else
                {
                    decimal parsedValue;

                    if (decimal.TryParse(value, out parsedValue))
                    {
                        string strFormatted = parsedValue.ToString(this.ParameterFormat);
                        this.parameterValue = decimal.Parse(strFormatted);
                    }
                }
            }
        }
        public String ParameterTooltip
        {
            get
            {
                return this.parameterTooltip;
            }
            set
            {
                if (this.parameterTooltip != value)
                {
                    this.parameterTooltip = value;
                }
            }
        }
        public String ParameterUnit { get; set; }
        public String ParameterFormat { get; set; }
        public decimal? ParameterMin 
        {
            get
            {
                return this.parameterMin;
            }
            set
            {
                if (parameterMin != value)
                {
                    parameterMin = value;
                    this.UpdateTooltip();
                }
            }
        }
        public decimal? ParameterMax 
        {
            get
            {
                return this.parameterMax;
            }
            set
            {
                if (this.parameterMax != value)
                {

                    this.parameterMax = value;
                    this.UpdateTooltip();
                }
            }
        }
        /// <summary>
        /// The format is rebuilt before the tooltip, so a still-empty tooltip is filled using the
        /// step's precision.
        /// </summary>
        public decimal? ParameterStep 
        {
            get
            {
                return this.parameterStep;
            }
            set
            {
                if (this.parameterStep != value)
                {
                    this.parameterStep = value;
                    this.ParameterFormat = this.GetFormat();
                    this.UpdateTooltip();
                }
            }
        }
        public int ParameterPrecision
        {
            get
            {
                return this.parameterPrecision;
            }
            set
            {
                if (this.parameterPrecision != value)
                {
                    this.parameterPrecision = value;
                }
            }
        }

        public ParameterBase()
        {
            
        }
        /// <summary>
        /// Value is assigned while ParameterFormat is still null, so it gets the general format and
        /// stays unrounded until the format exists. A null step never enters the ParameterStep
        /// setter's change branch, so ParameterFormat is set again here to get F0.
        /// </summary>
        public ParameterBase(string name, decimal? value, decimal? min, decimal? max, decimal? step)
        {
            this.ParameterName = name;
            this.ParameterValue = value;
            this.ParameterMin = min;
            this.ParameterMax = max;
            this.ParameterStep = step;
            this.ParameterFormat = this.GetFormat();
            this.UpdateTooltip();
        }

        /// <summary>
        /// Fills the tooltip only while it is empty and both bounds are set, e.g. "0 - 100" under
        /// F0. Once filled, later bound or step changes leave it unchanged.
        /// </summary>
        protected void UpdateTooltip()
        {
            if (String.IsNullOrEmpty(this.ParameterTooltip))
            {
                string strToolTip = this.ParameterMin == null || this.ParameterMax == null ? "" : this.ParameterMin.Value.ToString(this.ParameterFormat) + " - " + this.ParameterMax.Value.ToString(this.ParameterFormat);
                this.ParameterTooltip = strToolTip;
            }
        }
        protected string GetFormat()
        {
            if (this.parameterStep  == null)
            {
                return "F0";
            }
            
            return "F" + Utility.GetPrecision(this.parameterStep.Value).ToString() + String.Empty;
        }
        /// <summary>
        /// A null bound never fails, because comparisons with a null decimal are false. Example:
        /// with min 0, max 10 and step 0.5, the value 2.25 fails because 2.25 % 0.5 is 0.25. When
        /// enabled or unset, the exception carries the name under Data["ParameterName"]; when
        /// disabled, the value is reset to ParameterMin.
        /// </summary>
        public void Validate(string parameterName = null)
        {
            if (
                (this.ParameterValue == null  || 
                (this.ParameterValue < this.ParameterMin || 
                 this.ParameterValue > this.ParameterMax || 
                (this.ParameterStep != null && this.ParameterStep != 0 && this.ParameterValue % this.ParameterStep != 0)))
               )
            {
                if (this.ParameterEnabled == null || (this.ParameterEnabled != null && this.ParameterEnabled == true))
                {
                    throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", parameterName == null ? this.ParameterName : parameterName } } };
                }
                else
                {
                    this.ParameterValue = this.ParameterMin;
                }
            }
        }
    }
}
