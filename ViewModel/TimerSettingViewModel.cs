/*
 * Edits the timer for one digital output, stored in the active structured-text configuration's
 * Timers dictionary under the output key. The constructor loads an existing entry, or defaults to
 * type On. The Type setter turns the ON and OFF value fields on or off. OkClick checks only the
 * enabled values, must find them within 0 to 3000000, and writes a new TimerObject. RemoveSetting
 * deletes the entry after the user confirms.
 */
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using System.Collections.Generic;
using Properties = DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class TimerSettingViewModel : Components.Base.ViewModel.ControlViewModelBase
    {
        private int? valueON;
        private int? valueOFF;
        private TimerType type;
        private bool isOnEnabled;
        private bool isOffEnabled;
        private string output;
        /// <summary>
        /// The entry present when the dialog opened, or null; RemoveSetting refuses to remove
        /// anything while it is null.
        /// </summary>
        private TimerObject timer;
        private string caption;

        public string Title => Properties.Resources.Timer_Setting;
        public string OutputLabel => Properties.Resources.Output;
        public string TypeLabel => Properties.Resources.Type;
        public string TimerValueOnLabel => string.Format(Properties.Resources.Timer_Value, Properties.Resources.On);
        public string TimerValueOffLabel => string.Format(Properties.Resources.Timer_Value, Properties.Resources.Off);
        public string OutputNameLabel => $"DIGOUT{caption}";
        public string RemoveSettingLabel => Properties.Resources.Remove_Setting;

        public TimerSettingViewModel(string output, string caption)
        {
            this.output = output;
            this.caption = caption;

            // ValueON and ValueOFF stay null for a new timer, so the enabled field must be filled
            // before OK will accept.
            if (Parameters.ActiveStructuredTextConfiguration.Timers.ContainsKey(output))
            {
                timer = Parameters.ActiveStructuredTextConfiguration.Timers[output];
                ValueON = timer.OnValue;
                ValueOFF = timer.OffValue;
                Type = timer.Type;
            }
            else
            {
                // Set through the property so IsOnEnabled and IsOffEnabled are initialised as
                // well.
                Type = TimerType.On;
            }
        }

        /// <summary>
        /// A new dictionary is built on each read; keys are the localised display texts and values
        /// the timer types.
        /// </summary>
        public Dictionary<string, TimerType> TypeItemSource
        {
            get
            {
                return new Dictionary<string, TimerType>()
                {
                    { Properties.Resources.On, TimerType.On },
                    { Properties.Resources.Off, TimerType.Off },
                    { Properties.Resources.On_Off, TimerType.OnOff }
                };
            }
        }

        /// <summary>
        /// On enables only the ON value, Off enables only the OFF value, and OnOff enables both.
        /// </summary>
        public TimerType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                IsOnEnabled = type != TimerType.Off;
                IsOffEnabled = type != TimerType.On;
                RaisePropertyChanged("Type");
            }
        }

        public int? ValueON
        {
            get { return valueON; }
            set
            {
                valueON = value;
                RaisePropertyChanged("ValueON");
            }
        }

        public int? ValueOFF
        {
            get { return valueOFF; }
            set
            {
                valueOFF = value;
                RaisePropertyChanged("ValueOFF");
            }
        }

        /// <summary>
        /// Matches the range checked in ValidateTimerValue.
        /// </summary>
        public string ToolTipValue => "0 - 3000000";

        public bool IsOnEnabled
        {
            get { return isOnEnabled; }
            set
            {
                isOnEnabled = value;
                RaisePropertyChanged("IsOnEnabled");
            }
        }

        public bool IsOffEnabled
        {
            get { return isOffEnabled; }
            set
            {
                isOffEnabled = value;
                RaisePropertyChanged("IsOffEnabled");
            }
        }

        /// <summary>
        /// The conditions short-circuit in order: the question is asked first, and the result is
        /// false if the user declines, no timer was loaded, or the key is already gone.
        /// </summary>
        public bool RemoveSetting()
        {
            return GetService<Services.IMessageBoxService>().ShowQuestionMessage(Properties.Resources.Do_you_really_want_to_remove_this_configuration) == Services.MessageBoxResult.Yes && timer != null && Parameters.ActiveStructuredTextConfiguration.Timers.ContainsKey(output) && Parameters.ActiveStructuredTextConfiguration.Timers.Remove(output);
        }

        /// <summary>
        /// The ON value is checked first, so when both are invalid only the ON field gets focus.
        /// </summary>
        protected override void OkClick()
        {
            if (type != TimerType.Off && (!ValueON.HasValue || !ValidateTimerValue(ValueON.Value)))
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("ON");
                return;
            }

            if (type != TimerType.On && (!ValueOFF.HasValue || !ValidateTimerValue(ValueOFF.Value)))
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("OFF");
                return;
            }

            // Replacing through the indexer avoids Add throwing on a key that already exists.
            if (Parameters.ActiveStructuredTextConfiguration.Timers.ContainsKey(output))
            {
                Parameters.ActiveStructuredTextConfiguration.Timers[output] = GetTimerObject();
            }
            else
            {
                Parameters.ActiveStructuredTextConfiguration.Timers.Add(output, GetTimerObject());
            }

            // The edit ends before the close request is raised.
            RaiseEditEnded();
            RaiseCloseRequested();
        }

        /// <summary>
        /// Both bounds are inclusive: 0 and 3000000 pass, while -1 and 3000001 fail.
        /// </summary>
        private bool ValidateTimerValue(int value)
        {
            if (value < 0 || value > 3000000)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The value of a disabled side is left unset even if the property still holds a number.
        /// For example, type Off drops a ValueON loaded from an earlier OnOff timer.
        /// </summary>
        private TimerObject GetTimerObject()
        {
            TimerObject to = new TimerObject();
            to.Type = type;

            if (type != TimerType.Off)
            {
                to.OnValue = ValueON;
            }

            if (type != TimerType.On)
            {
                to.OffValue = ValueOFF;
            }

            return to;
        }
    }
}
