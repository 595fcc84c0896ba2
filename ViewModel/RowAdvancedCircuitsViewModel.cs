/*
 * Represents one row of the advanced circuits table: a single measurement type on an analog
 * circuit, with its logical node name, rate, rate text and enabled state. The constructor picks
 * the description, the base node name (class plus instance) and the rate, then sets Enabled either
 * directly or from the circuit's stored measures via SetEnabled. LogicalNode is computed on each
 * read from Type, rate and the stored base name, and it also refreshes Prefix as a side effect, so
 * a Rate change raises notifications for both. Enabling a PMU row registers its node name in
 * AnalogCircuits.EnabledPMUs, which holds at most four entries, and every Enabled write notifies
 * colleagues through the Mediator.
 */
#region Using Directives

using Components.Base.ViewModel;
using Components.IEC61850.Util;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;

#endregion

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Class that represents the view model for the rows of the advanced circuits table.
    /// </summary>
    public class RowAdvancedCircuitsViewModel : ControlViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets the items for the rate column of the advanced circuits' table.
        /// </summary>
        public Dictionary<decimal, string> RateItemsSource
        {
            get
            {
                // decimal.ToInt32 truncates toward zero, so a rate of 50 yields the single entry
                // {50, "50"} and 59.94 yields {59, "59"}; each call builds a dictionary with
                // exactly one item.
                int value = decimal.ToInt32(rate);
                return new Dictionary<decimal, string>() { { value, value.ToString() } };
            }
        }

        /// <summary>
        /// Gets the description of the measurement.
        /// </summary>
        public string Measurement { get; private set; }

        /// <summary>
        /// Gets the logical node class.
        /// </summary>
        public string LnClass { get; private set; }

        /// <summary>
        /// Gets the logical node instance.
        /// </summary>
        public string Instance { get; private set; }

        /// <summary>
        /// Gets the logical node prefix.
        /// </summary>
        public string Prefix { get; private set; }

        /// <summary>
        /// Gets the measurement type.
        /// </summary>
        public MeasurementsType Type { get; private set; }

        /// <summary>
        /// True for PMU, fault locator and statistics (Min, Max, Avg) rows; harmonic,
        /// power-frequency and symmetrical-component rows are reported as not editable.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                return IsPMU() || IsFaulLocator() || IsStatistics();
            }
        }

        /// <summary>
        /// Gets or sets if the measurement is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
                // PMU rows share the EnabledPMUs list reached through AnalogCircuits, keyed by the
                // prefixed LogicalNode, for example M50MMXU1 for a 10_30 row at rate 50 with base
                // name MMXU1.
                if (IsPMU())
                {
                    if (value && !AnalogCircuits.EnabledPMUs.Contains(LogicalNode))
                    {
                        // The list is capped at four: a fifth enable request is rejected by
                        // resetting the field to false, and the property change below still fires
                        // so a bound checkbox falls back to unchecked.
                        if (AnalogCircuits.EnabledPMUs.Count < 4)
                        {
                            AnalogCircuits.EnabledPMUs.Add(LogicalNode);
                        }
                        else
                        {
                            this.enabled = false;
                        }
                    }
                    else if (!value && AnalogCircuits.EnabledPMUs.Contains(LogicalNode))
                    {
                        // Disabling removes the node name, freeing a slot for another PMU row.
                        AnalogCircuits.EnabledPMUs.Remove(LogicalNode);
                    }
                }
                // Both notifications run on every write, including non-PMU rows and rejected
                // enables, so listeners can recount the enabled PMUs.
                RaisePropertyChanged(nameof(this.Enabled));
                Mediator.NotifyColleagues(ViewModelMessages.UpdateNumberOfPMUsEnabled, this);
            }
        }

        public string RateText
        {
            get
            {
                // PMU rows show the frames-per-second unit text, harmonic, power-frequency and
                // symmetrical-component rows a quarter cycle, and statistics rows the rate in
                // minutes, e.g. rate 10 gives "10 <minute unit> (Trend)"; fault locator and any
                // other type get an empty string.
                string rateStr = string.Empty;
                switch (Type)
                {
                    case MeasurementsType.V_I_Power_Frequency_10_30:
                    case MeasurementsType.V_I_Power_Frequency_12_60:
                        rateStr = Components.LanguageResources.Properties.Resources.fps;
                        break;
                    case MeasurementsType.THD_Fundamental:
                    case MeasurementsType.THD_nth_Harmonic:
                    case MeasurementsType.V_I_Power_Frequency:
                    case MeasurementsType.V_I_Power_Frequency_Swing:
                    case MeasurementsType.Symmetrical_Components:
                        rateStr = string.Format("1/4 {0}", Components.LanguageResources.Properties.Resources.cycle);
                        break;
                    case MeasurementsType.Min:
                    case MeasurementsType.Max:
                    case MeasurementsType.Avg:
                        rateStr = $"{rate.ToString()} {Resources.Minute_Unit} (Trend)";
                        break;
                    default:
                        rateStr = string.Empty;
                        break;
                }
                return rateStr;
            }
        }

        public string LogicalNode
        {
            get
            {
                // Built on every read rather than stored: PMU rows prepend M or P plus the current
                // rate, statistics rows prepend MIN, MAX or AVG, and all other types return the
                // base name unchanged while taking Prefix from the circuit. Because this getter
                // assigns Prefix, Prefix is current only after LogicalNode has been read.
                string logical = string.Empty;
                switch (Type)
                {
                    case MeasurementsType.V_I_Power_Frequency_10_30:
                        Prefix = $"M{rate.ToString()}";
                        logical = Prefix + logicalNode;
                        break;
                    case MeasurementsType.V_I_Power_Frequency_12_60:
                        Prefix = $"P{rate.ToString()}";
                        logical = Prefix + logicalNode;
                        break;
                    case MeasurementsType.Min:
                        Prefix = "MIN";
                        logical = Prefix + logicalNode;
                        break;
                    case MeasurementsType.Max:
                        Prefix = "MAX";
                        logical = Prefix + logicalNode;
                        break;
                    case MeasurementsType.Avg:
                        Prefix = "AVG";
                        logical = Prefix + logicalNode;
                        break;
                    default:
                        Prefix = Circuit.Prefix;
                        logical = logicalNode;
                        break;
                }
                return logical;
            }
            set
            {
                // Only the base name (class plus instance) is stored; the getter adds the prefix.
                if (value != logicalNode)
                {
                    logicalNode = value;
                    RaisePropertyChanged(nameof(this.LogicalNode));
                }
            }
        }

        public decimal Rate
        {
            get
            {
                return rate;
            }
            set
            {
                // LogicalNode is notified as well because PMU node names embed the rate; for a
                // 12_60 row, changing the rate from 50 to 60 turns P50MMXU1 into P60MMXU1.
                if (value != rate)
                {
                    rate = value;
                    RaisePropertyChanged(nameof(this.Rate));
                    RaisePropertyChanged(nameof(this.LogicalNode));
                }
            }
        }

        public bool ComboVisibility
        {
            get
            {
                // Only PMU rows show the rate combo box.
                return this.Type == MeasurementsType.V_I_Power_Frequency_12_60 || this.Type == MeasurementsType.V_I_Power_Frequency_10_30;
            }
        }

        public bool AdvancedSettingsVisibility
        {
            get
            {
                // Fault locator rows always show advanced settings; symmetrical-component and PMU
                // rows need a configuration version strictly above 2.1, so version 2.1 itself
                // hides them.
                return IsFaulLocator() || (Parameters.ActiveConfiguration.ConfigVersion > 2.1m && (IsSymmetricalComponents() || IsPMU()));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// An empty instance falls back to the circuit's own instance; type must be one of the
        /// eleven keys of measurementsDescription, or the lookup below throws KeyNotFoundException.
        /// </summary>
        public RowAdvancedCircuitsViewModel(MeasurementsType type, AnalogCircuitObject circuit, decimal nominalFrequency, string lnClass, string instance = "")
        {
            measurementsDescription = new Dictionary<MeasurementsType, string>()
            {
                { MeasurementsType.THD_Fundamental,    Resources.Total_Harmonic_Distortion},
                { MeasurementsType.THD_nth_Harmonic,   Resources.Total_Harmonic_Distortion},
                { MeasurementsType.V_I_Power_Frequency_Swing,  Resources.V_I_Power_Frequency},
                { MeasurementsType.V_I_Power_Frequency,        Resources.V_I_Power_Frequency},
                { MeasurementsType.Symmetrical_Components, Resources.Symmetrical_Components},
                { MeasurementsType.V_I_Power_Frequency_10_30, string.Format(Resources.class_Phasor_Measurement_Unit,"M")},
                { MeasurementsType.V_I_Power_Frequency_12_60, string.Format(Resources.class_Phasor_Measurement_Unit, "P")},
                { MeasurementsType.Min, Resources.Statistical_Calculation_Min},
                { MeasurementsType.Max, Resources.Statistical_Calculation_Max},
                { MeasurementsType.Avg, Resources.Statistical_Calculation_Avg},
                { MeasurementsType.Fault_Locator, Resources.Impedance_Fault_Locator}
            };
            this.device = SCLObjectManagerBase.GetLDevice("MET", Parameters.ActiveConfiguration.SCLObject);
            this.Circuit = circuit;
            this.Type = type;
            this.LnClass = lnClass;
            this.Instance = instance == string.Empty ? circuit.Instance.ToString() : instance;
            // Goes through the setter, so a property-changed event is raised before the rate and
            // enabled state are set.
            this.LogicalNode = LnClass + Instance;

            this.Measurement = measurementsDescription[type];
            // Set before the switch so the default branch's SetEnabled lookup sees the right rate,
            // which PMU node names embed.
            this.rate = nominalFrequency;
            switch (type)
            {
                case MeasurementsType.THD_Fundamental:
                case MeasurementsType.THD_nth_Harmonic:
                case MeasurementsType.V_I_Power_Frequency:
                case MeasurementsType.V_I_Power_Frequency_Swing:
                case MeasurementsType.Symmetrical_Components:
                    // These types are always enabled and are not looked up in the circuit's
                    // measures.
                    Enabled = true;
                    break;
                case MeasurementsType.Min:
                case MeasurementsType.Max:
                case MeasurementsType.Avg:
                    // Statistics node names use fixed prefixes, so the lookup does not depend on
                    // the rate, which is then replaced by the trend recorder's calculation period.
                    SetEnabled(circuit);
                    TrendRecorder trendRecorder = new TrendRecorder("1", 0);
                    this.rate = trendRecorder.CalculationPeriod;
                    break;
                default:
                    // PMU and fault locator rows take their state from the stored measures; for
                    // PMU rows this also passes through the four-entry cap in Enabled.
                    SetEnabled(circuit);
                    break;
            }

        }

        #endregion

        #region Methods

        private bool IsPMU()
        {
            return this.Type == MeasurementsType.V_I_Power_Frequency_10_30 || this.Type == MeasurementsType.V_I_Power_Frequency_12_60;
        }

        private bool IsFaulLocator()
        {
            return this.Type == MeasurementsType.Fault_Locator;
        }

        private bool IsStatistics()
        {
            return this.Type == MeasurementsType.Min || this.Type == MeasurementsType.Max || this.Type == MeasurementsType.Avg;
        }

        private bool IsSymmetricalComponents()
        {
            return this.Type == MeasurementsType.Symmetrical_Components;
        }

        private void SetEnabled(AnalogCircuitObject circuit)
        {
            // Matches a stored measure whose prefix, class and instance concatenate to this row's
            // LogicalNode; no match leaves the row disabled. For unprefixed types LogicalNode is
            // just the base name, so only a measure whose Prefix is null or empty can match.
            var enabledObj = circuit.Measures.Find(o => o.Prefix + o.LnClass + o.Instance == LogicalNode);
            Enabled = (enabledObj != null) && enabledObj.Enabled;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Maps each supported type to its display text; the two PMU entries format the same
        /// resource with M or P.
        /// </summary>
        protected readonly Dictionary<MeasurementsType, string> measurementsDescription; 

        private static Logger logger = LogManager.GetLogger("ViewModel." + nameof(RowAdvancedCircuitsViewModel));

        protected tLDevice device;

        /// <summary>
        /// The analog circuit this row belongs to; SymmetricalComponentsNameViewModel reads its
        /// Measures and Type through this field.
        /// </summary>
        public AnalogCircuitObject Circuit;

        public bool enabled;

        /// <summary>
        /// Base node name without prefix, i.e. LnClass followed by Instance.
        /// </summary>
        private string logicalNode;

        /// <summary>
        /// Nominal frequency for most rows and trend calculation period for statistics rows; PMU
        /// node names embed it.
        /// </summary>
        private decimal rate;

        #endregion
    }
}
