/*
 * Wraps one ThresholdObject as a grid row so its hysteresis, hold time and Dfil can be edited in
 * place, with bounds read from Thresholds. Each setter writes straight into the wrapped object,
 * which the constructor takes by reference, so edits reach whoever else holds that same threshold.
 * Clearing a field (setting null) stores a fallback value from Thresholds instead of leaving it
 * empty. IsValid then checks that all three values are present and within their inclusive bounds.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Extra;

namespace DR60Configurator.ViewModel
{
    public class RowAdvancedThresholdsViewModel : ControlViewModelBase
    {
        private ThresholdObject Threshold { get; set; }

        public string Name => Utility.GetThresholdName(Threshold);

        /// <summary>
        /// Joins prefix, lnClass and inst with no separator, so prefix "A", class "B" and inst "1"
        /// give "AB1".
        /// </summary>
        public string Source => Threshold.LnAssociated.prefix + Threshold.LnAssociated.lnClass + Threshold.LnAssociated.inst;

        public string LogicalNode
        {
            get
            {
                // Instance 0 gets a fixed placeholder caption. Any other instance reloads the
                // threshold set each time the getter is read and builds the caption from it.
                if (Threshold.Instance == 0)
                {
                    return "RADR ---";
                }
                else
                {
                    return Thresholds.GetCaptionRADR(Threshold, Thresholds.LoadThresholds());
                }
            }
        } 

        public decimal? Hysteresis
        {
            get
            {
                return Threshold.ValueHst;
            }

            set
            {
                if (Threshold.ValueHst != value)
                {

                    // A null from the UI is replaced by the hysteresis minimum. The getter then
                    // returns that minimum rather than null, so the row does not stay empty.
                    Threshold.ValueHst = value ?? Thresholds.HysteresisMinimumValue();
                    RaisePropertyChanged(nameof(Hysteresis));
                }
            }
        }

        public int? HoldTime
        {
            get
            {
                return Threshold.HoldTime;
            }

            set
            {
                if (Threshold.HoldTime != value)
                {
                    // Same pattern as Hysteresis: clearing the field stores the hold-time minimum.
                    Threshold.HoldTime = value ?? Thresholds.HoldTimeMinimumValue();
                    RaisePropertyChanged(nameof(HoldTime));
                }
            }
        }

        public int? Dfil
        {
            get
            {
                return Threshold.Dfil;
            }

            set
            {
                if (Threshold.Dfil != value)
                {
                    // Unlike the other two fields, the fallback is not a fixed minimum: it depends
                    // on the threshold's name and whether it is a derivative.
                    Threshold.Dfil = value ?? Thresholds.DFilDefaultValue(Threshold.Name, Threshold.IsDerivative);
                    RaisePropertyChanged(nameof(Dfil));
                }
            }
        }

        /// <summary>
        /// These bounds are fetched from Thresholds on every read and are not cached. IsValid uses
        /// the same six properties.
        /// </summary>
        public decimal HysteresisMinimumValue => Thresholds.HysteresisMinimumValue();

        public decimal HysteresisMaximumValue => Thresholds.HysteresisMaximumValue();

        public int HoldTimeMinimumValue => Thresholds.HoldTimeMinimumValue();

        public int HoldTimeMaximumValue => Thresholds.HoldTimeMaximumValue();

        public int DfilMinimumValue => Thresholds.DfilMinimumValue();

        public int DfilMaximumValue => Thresholds.DfilMaximumValue();

        public bool IsValid
        {
            get
            {
                // Every value must be non-null and lie within [min, max], bounds included; any
                // failure falls through to false. For example, a HoldTime of null makes the row
                // invalid even if the other two values are in range. The setters never store null,
                // so a null can only come from the threshold as it was passed in.
                if (Threshold.ValueHst.HasValue)
                {
                    if (Threshold.ValueHst.Value >= HysteresisMinimumValue && Threshold.ValueHst.Value <= HysteresisMaximumValue)
                    {
                        if (Threshold.HoldTime.HasValue)
                        {
                            if (Threshold.HoldTime.Value >= HoldTimeMinimumValue && Threshold.HoldTime.Value <= HoldTimeMaximumValue)
                            {
                                if (Threshold.Dfil.HasValue)
                                {
                                    if (Threshold.Dfil.Value >= DfilMinimumValue && Threshold.Dfil.Value <= DfilMaximumValue)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Keeps the caller's object rather than a copy, so every setter mutates that shared
        /// instance.
        /// </summary>
        public RowAdvancedThresholdsViewModel(ThresholdObject threshold)
        {
            Threshold = threshold;
        }
    }
}
