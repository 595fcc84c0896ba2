/*
 * Holds threshold settings in two forms. CircuitThresholdObject links a circuit to an SCL logical
 * device and node, with its measures, references and description. ThresholdObject holds one
 * threshold: its name, its associated device and node, a source reference, instance and measure
 * type, several nullable numeric values and limits, and enable and derivative flags. Every
 * ThresholdObject property reads and writes a private backing field with no checks, so values are
 * kept exactly as set.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using System.Collections.Generic;

namespace DR60Configurator.Objects
{
    public class CircuitThresholdObject
    {
        public tLDevice DeviceAssociated { get; set; }
        public tLN LNAssociated { get; set; }
        /// <summary>
        /// Measures and references are plain string lists, and nothing here checks them against the
        /// associated node.
        /// </summary>
        public List<string> MeasuresCircuit { get; set; }
        public string TypeCircuit { get; set; }
        public List<string> InRef { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Setters do no validation and raise no change notification, so callers who need range checks
    /// must make them before assigning.
    /// </summary>
    public class ThresholdObject
    {
        string name;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        tLDevice deviceAssociated;
        public tLDevice DeviceAssociated
        {
            get
            {
                return this.deviceAssociated;
            }
            set
            {
                this.deviceAssociated = value;
            }
        }
        tLN tLnAssociated;
        public tLN LnAssociated
        {
            get
            {
                return this.tLnAssociated;
            }
            set
            {
                this.tLnAssociated = value;
            }
        }
        string srcRefValue;
        public string SrcRefValue
        {
            get
            {
                return this.srcRefValue;
            }
            set
            {
                this.srcRefValue = value;
            }
        }
        int instance;
        public int Instance
        {
            get
            {
                return this.instance;
            }
            set
            {
                this.instance = value;
            }
        }
        /// <summary>
        /// Uses MeasuresType, which is a different enum type from the MeasurementsType used by
        /// MeasureObject.
        /// </summary>
        MeasuresType measureType;
        public MeasuresType MeasureType
        {
            get
            {
                return this.measureType;
            }
            set
            {
                this.measureType = value;
            }
        }
        int levMod;
        public int LevMod
        {
            get
            {
                return this.levMod;
            }
            set
            {
                this.levMod = value;
            }
        }
        /// <summary>
        /// ValueUI, ValueCfg and ValueHst are separate nullable decimals, so each can be null on
        /// its own and none is derived from another here.
        /// </summary>
        decimal? valueUI;
        public decimal? ValueUI
        {
            get
            {
                return this.valueUI;
            }
            set
            {
                this.valueUI = value;
            }
        }
        /// <summary>
        /// Assigning ValueUI does not update ValueCfg, so the two can differ until code elsewhere
        /// copies one to the other.
        /// </summary>
        decimal? valueCfg;
        public decimal? ValueCfg
        {
            get
            {
                return this.valueCfg;
            }
            set
            {
                this.valueCfg = value;
            }
        }
        decimal? valueHst;
        public decimal? ValueHst
        {
            get
            {
                return this.valueHst;
            }
            set
            {
                this.valueHst = value;
            }
        }
        /// <summary>
        /// HoldTime and Dfil are nullable ints, where null means no value has been set.
        /// </summary>
        int? holdTime;
        public int? HoldTime
        {
            get
            {
                return this.holdTime;
            }
            set
            {
                this.holdTime = value;
            }
        }
        int? dfil;
        public int? Dfil
        {
            get
            {
                return this.dfil;
            }
            set
            {
                this.dfil = value;
            }
        }
        bool isDerivative;
        public bool IsDerivative
        {
            get
            {
                return this.isDerivative;
            }
            set
            {
                this.isDerivative = value;
            }
        }
        bool isEnabled;
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }
        /// <summary>
        /// MinValue and MaxValue are only stored. Nothing here checks that MinValue is at most
        /// MaxValue or that ValueUI lies between them; for example, MinValue 10 with ValueUI 5 is
        /// accepted.
        /// </summary>
        decimal? minvalue;
        public decimal? MinValue
        {
            get
            {
                return this.minvalue;
            }
            set
            {
                this.minvalue = value;
            }
        }
        decimal? maxValue;
        public decimal? MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }
    }
}
