/*
 * Backs the analog channels editor: Load builds a fresh AnalogChannels model from the given
 * circuits and copies its non-synthesized channels into the bound AnalogChannels list. ApplyAll
 * and Load both change the model first and then rebuild that list, announcing the replacement
 * through a property change. UpdateChannels recomputes ratios from primary and secondary values,
 * and OkClick validates and saves the model, showing any failure in a message box.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class AnalogChannelsViewModel : ControlViewModelBase
    {
        private string alertMessage;

        private bool alertVisible;

        public string MessageLabel
        {
            get { return alertMessage; }
            set
            {
                alertMessage = value;
                this.RaisePropertyChanged("MessageLabel");
            }
        }

        public string AnalogChannelsLabel
        {
            get { return Resources.Analog_Channels; }
        }

        public string InputLabel
        {
            get { return Resources.Input; }
        }

        public string NameLabel
        {
            get { return Resources.Name; }
        }

        public string NominalValueLabel
        {
            get { return Resources.Primary_Nominal_Value + " (L-L)"; }
        }

        public string SecondaryValueLabel
        {
            get { return Resources.Secondary_Value + " (L-L)"; }
        }

        public string RatioLabel
        {
            get { return Resources.Ratio; }
        }

        public string CompensationLabel
        {
            get { return Resources.Compensation; }
        }

        public string SelectAllLabel
        {
            get { return Resources.Select_all; }
        }

        public string DeselectAllLabel
        {
            get { return Resources.Deselect_all; }
        }

        public string ApplyAllToolTip
        {
            get { return Resources.Apply_this_value_for_all_inputs; }
        }

        public bool AlertVisible
        {
            get { return alertVisible; }
            set
            {
                alertVisible = value;
                RaisePropertyChanged("AlertVisible");
            }
        }

        /// <summary>
        /// LoadChannels replaces this list rather than changing it, so bindings only see new
        /// contents once the AnalogChannels property change is raised.
        /// </summary>
        public List<AnalogChannelObject> AnalogChannels { get; private set; }

        /// <summary>
        /// Working model behind the list entries; Load swaps in a new instance, dropping any edits
        /// not yet saved.
        /// </summary>
        private AnalogChannels analogChannels = new AnalogChannels();

        public AnalogChannelsViewModel()
        {
            AnalogChannels = new List<AnalogChannelObject>();
        }

        public void ApplyAll(object parameter, string type)
        {
            // parameter must be an AnalogChannelObject or the cast throws; the list is rebuilt
            // afterwards so the view shows the applied value.
            analogChannels.ApplyAll((AnalogChannelObject)parameter, type);
            LoadChannels();
            RaisePropertiesChanged();
        }

        public void Load(ObservableCollection<AnalogCircuitObject> Circuits, bool showAlert)
        {
            AlertVisible = showAlert;
            // The text is set on every load; only AlertVisible decides whether it is shown.
            MessageLabel = String.Format("{0} {1}", Resources.Some_ratios_of_the_voltage_channels_may_be_different_from_the_configuration_file_because_ratios_now_match_to_relation_between_the_primary_and_secondary_values, Resources.Please_double_check_the_ratios_and_nominal_values);
            analogChannels = new AnalogChannels();
            analogChannels.Load(Circuits);
            LoadChannels();
            RaisePropertiesChanged();
        }

        public void UpdateChannels()
        {
            foreach (var channel in AnalogChannels)
            {
                // The secondary value is read from its formatted text, so text that decimal.Parse
                // cannot read throws out of the loop.
                decimal secondaryValue = decimal.Parse(channel.SecondaryValue.ParameterValueFormatted);
                // A zero secondary keeps the old ratio instead of dividing by zero; otherwise
                // nominal 13800 over secondary 115 gives a ratio of 120.
                if(secondaryValue != 0)
                {
                    channel.Ratio.ParameterValueFormatted = (channel.NominalValue.ParameterValue / secondaryValue).ToString();
                }
            }
        }

        private void LoadChannels()
        {
            // The old list object is emptied before a new one replaces it, so anything still
            // holding the old reference sees no channels.
            AnalogChannels.Clear();
            AnalogChannels = new List<AnalogChannelObject>();
            // Only channels whose numeric Inst is below the first synthesized instance are listed;
            // a non-numeric Inst makes int.Parse throw.
            foreach (AnalogChannelObject obj in analogChannels.Channels.Where(o => int.Parse(o.Inst) < DR60Constants.FIRST_SYNTHESIZED_INSTANCE))
            {
                AnalogChannels.Add(obj);
            }
        }

        protected override void OkClick()
        {
            try
            {
                // Validation runs before Save so a rejected value never gets saved; data-updated
                // and edit-ended are raised only on success.
                analogChannels.Validate();
                analogChannels.Save();
                RaiseDataUpdated(true);
                RaiseEditEnded();
            }
            catch (Exception exc)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(exc.Message);
                // When the exception names the failing parameter, the view is asked to focus that
                // field.
                if(exc.Data.Contains("ParameterName"))
                {
                    RaiseSetFocusRequested(exc.Data["ParameterName"].ToString());
                }
            }
        }

        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged("AnalogChannels");
        }
    }
}
