/*
 * Edits the binary input channels through a DigitalChannels instance. Load fills the bound Inputs
 * collection and records the first input's level as the baseline. OkClick validates, may ask for
 * confirmation, writes the chosen Level onto every input and saves. The voltage choices depend on
 * the board models in slots C to H of the selected part number. AlertVisible flags a level that
 * differs from the loaded one and drives both the on-screen warning and the confirmation question.
 * Load must run before editing, since the constructor only creates an empty collection.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util.Properties;
using DR60DriverBase;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class BinaryInputsViewModel : ControlViewModelBase
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("ViewModel.BinaryInputsViewModel");
        private int level;
        private int oldLevel;
        /// <summary>
        /// Inputs is filled from this object's BinaryInputs, and validation, apply-all and saving
        /// all go through it.
        /// </summary>
        private DigitalChannels digitalChannels = new DigitalChannels();

        //Labels
        public string BinaryInputsLabel
        {
            get { return Resources.Binary_Inputs; }
        }
        public string LevelLabel
        {
            get { return Resources.Level; }
        }
        public string InputLabel
        {
            // Underscores are doubled so a label shows them literally instead of reading the first
            // one as an access-key marker.
            get { return "GGIO_DIGITAL".Replace("_", "__"); }
        }
        public string NameLabel
        {
            get { return Resources.Name; }
        }
        public string DebouncingLabel
        {
            get { return Resources.Debouncing_Time; }
        }
        public string PolarityLabel
        {
            get { return Resources.Polarity; }
        }
        public string MessageLabel
        {
            get { return string.Format("{0}\n{1}", Resources.This_configuration_will_change_the_measurement_range_of_all_binary_inputs, Resources.Pay_attention_to_apply_signals_within_level_range); }
        }
        public string ApplyAllToolTip
        {
            get { return Resources.Apply_this_value_for_all_inputs; }
        }
        public string DebouncingTimeToolTip
        {
            get { return string.Format("{0} - {1}", 0, 1000); }
        }
        public Dictionary<int, string> LevelItemsSource
        {
            get
            {
                // Reads the board model of each of the six slots C to H of the selected part
                // number. The getter rebuilds this list and the dictionary on every read, so a
                // change of part number appears after the next LevelItemsSource notification.
                List<string> boardModels = new List<string>
                {
                    DriverUtility.GetBoardModel(Parameters.SelectedPartNumber, Util.DR60Constants.CORTEC_SLOT_C_POSITION),
                    DriverUtility.GetBoardModel(Parameters.SelectedPartNumber, Util.DR60Constants.CORTEC_SLOT_D_POSITION),
                    DriverUtility.GetBoardModel(Parameters.SelectedPartNumber, Util.DR60Constants.CORTEC_SLOT_E_POSITION),
                    DriverUtility.GetBoardModel(Parameters.SelectedPartNumber, Util.DR60Constants.CORTEC_SLOT_F_POSITION),
                    DriverUtility.GetBoardModel(Parameters.SelectedPartNumber, Util.DR60Constants.CORTEC_SLOT_G_POSITION),
                    DriverUtility.GetBoardModel(Parameters.SelectedPartNumber, Util.DR60Constants.CORTEC_SLOT_H_POSITION)
                };

                // With any B1 or B2 board only two entries are offered, keyed by VOLTAGE_LEVEL_24
                // and VOLTAGE_LEVEL_250, with labels joining the 24 and 48 values and the 125 and
                // 250 values. Otherwise each of the four levels gets its own entry. The keys are
                // the values stored into Level.
                if (boardModels.Contains("B1") || boardModels.Contains("B2"))
                {
                    return new Dictionary<int, string>
                    {
                        {Util.DR60Constants.VOLTAGE_LEVEL_24,  string.Format("{0}/{1}{2}", Util.DR60Constants.VOLTAGE_LEVEL_24, Util.DR60Constants.VOLTAGE_LEVEL_48, Components.LanguageResources.Properties.Resources.V) },
                        {Util.DR60Constants.VOLTAGE_LEVEL_250, string.Format("{0}/{1}{2}", Util.DR60Constants.VOLTAGE_LEVEL_125, Util.DR60Constants.VOLTAGE_LEVEL_250, Components.LanguageResources.Properties.Resources.V) }
                    };
                }
                else
                {
                    return new Dictionary<int, string>
                    {
                        {Util.DR60Constants.VOLTAGE_LEVEL_24,  string.Format("{0}{1}", Util.DR60Constants.VOLTAGE_LEVEL_24, Components.LanguageResources.Properties.Resources.V) },
                        {Util.DR60Constants.VOLTAGE_LEVEL_48,  string.Format("{0}{1}", Util.DR60Constants.VOLTAGE_LEVEL_48, Components.LanguageResources.Properties.Resources.V) },
                        {Util.DR60Constants.VOLTAGE_LEVEL_125, string.Format("{0}{1}", Util.DR60Constants.VOLTAGE_LEVEL_125, Components.LanguageResources.Properties.Resources.V) },
                        {Util.DR60Constants.VOLTAGE_LEVEL_250, string.Format("{0}{1}", Util.DR60Constants.VOLTAGE_LEVEL_250, Components.LanguageResources.Properties.Resources.V) }
                    };
                }
            }
        }
        public Dictionary<int, string> PolarityItemsSource
        {
            get
            {
                return new Dictionary<int, string>
                {
                    {0, Resources.Normal },
                    {1, Resources.Inverted }
                };
            }
        }

        //Veriables
        public bool AlertVisible { get; private set; }
        public ObservableCollection<Components.Base.Objects.BinaryInputObject> Inputs { get; private set; }
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                // No change is raised for Level itself, only for AlertVisible. AlertVisible turns
                // true whenever the value differs from the baseline captured by Load and turns
                // false again when it is set back.
                level = value;
                AlertVisible = (value != oldLevel);
                RaisePropertyChanged("AlertVisible");
            }
        }

        public BinaryInputsViewModel()
        {
            Inputs = new ObservableCollection<Components.Base.Objects.BinaryInputObject>();
        }

        //Client commands
        public void ApplyAll(object parameter, string type)
        {
            // Hands the chosen input and field name to DigitalChannels.ApplyAll, then rebuilds
            // Inputs from the channel data and re-raises notifications so the view shows the
            // result.
            digitalChannels.ApplyAll((Components.Base.Objects.BinaryInputObject)parameter, type);

            LoadInputs();
            RaisePropertiesChanged();
        }

        protected override void OkClick()
        {
            try
            {
                // Validation failures arrive as exceptions. The catch shows the message and, when
                // the exception's Data holds a ParameterName entry, moves focus to that field.
                digitalChannels.ValidateBinaryInputs();

                string message = string.Format("{0}\n{1}\n{2}", Resources.This_configuration_will_change_the_measurement_range_of_all_binary_inputs, Resources.Pay_attention_to_apply_signals_within_level_range, Resources.Would_you_like_to_continue);
                // The question is asked only when the level was changed. Answering No saves
                // nothing and leaves the editor open.
                if ((AlertVisible) && (GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == MessageBoxResult.No))
                    return;

                // The level applies to all binary inputs at once, so it is copied onto every row
                // just before saving rather than edited per row.
                foreach (var item in Inputs)
                {
                    item.Level = Level;
                }
                digitalChannels.SaveBinaryInputs();

                RaiseEditEnded();
            }
            catch (Exception exception)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(exception.Message);

                if (exception.Data.Contains("ParameterName"))
                    RaiseSetFocusRequested(exception.Data["ParameterName"].ToString());
            }
        }

        public void Load()
        {
            digitalChannels.LoadBinaryInputs();
            LoadInputs();          
            // With no inputs, VOLTAGE_LEVEL_250 becomes the baseline. Assigning the same value to
            // Level right after leaves AlertVisible false.
            oldLevel = (Inputs.Count > 0) ? Inputs[0].Level : Util.DR60Constants.VOLTAGE_LEVEL_250;
            Level = oldLevel;
            RaisePropertiesChanged();            
        }

        private void LoadInputs()
        {
            // Clearing and refilling keeps the collection instance the view is bound to.
            Inputs.Clear();
            foreach (var item in digitalChannels.BinaryInputs)
            {
                Inputs.Add(item);
            }
        }

        /// <summary>
        /// Level is raised here because its own setter does not notify.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged("NameToolTip");
            RaisePropertyChanged("AlertVisible");
            RaisePropertyChanged("Inputs");
            RaisePropertyChanged("LevelItemsSource");
            RaisePropertyChanged("Level");
        }
    }
}
