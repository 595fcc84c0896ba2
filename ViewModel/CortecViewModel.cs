/*
 * Holds the part-number (cortec) choices for a DR60 configuration window and turns them into one
 * code string. Combo-box selections are stored as short codes, and two check-box lists stand for
 * the primary and secondary functions. Those lists and their codes are kept in step in both
 * directions. `UpdatePrimaryList` and `UpdateSecondaryList` read the check boxes and write hex
 * codes through the selection setters. Those setters then rewrite the check boxes and rebuild the
 * display text. `CheckCortecInputs` validates the whole selection before publishing
 * `SelectedPartNumber` and `HardwareB` to `Parameters`, and the constructor must fill the lists
 * before any function-code setter runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Components.Base.ViewModel;
using Services;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Cortec tab control view model
    /// </summary>
    public class CortecViewModel : ControlViewModelBase
    {
        #region Private fields
        private string selectedPowerSupply;
        private string selectedHardwareOptions;
        private string selectedBinaryInputsOutputs_1;
        private string selectedBinaryInputsOutputs_2;
        private string selectedFlexibleInputsOutputs_1;
        private string selectedFlexibleInputsOutputs_2;
        private string selectedFlexibleInputsOutputs_3;
        private string selectedFlexibleInputsOutputs_4;
        private string selectedPrimaryFunctionsPart1;
        private string selectedPrimaryFunctionsPart2;
        private string selectedSecondaryFunctions;
        private string selectedFirmwareVersion;
        private string primaryFunctionsText;
        private string secondaryFunctionsText;
        /// <summary>
        /// Starts true in the constructor and is false only while a primary-functions part setter
        /// is rewriting the check boxes and rebuilding their text; nothing in this class reads it
        /// back.
        /// </summary>
        private bool canUpdateCheckBoxList;
        /// <summary>
        /// Check-box items for the primary functions; an item's `Position` decides which part code
        /// it feeds (0 for part 1, above 0 for part 2).
        /// </summary>
        private ObservableCollection<CheckBoxItemObjectViewModel> primaryFunctionsItemSource;
        private ObservableCollection<CheckBoxItemObjectViewModel> secondaryFunctionsItemSource;

        #endregion

        /// <summary>
        /// Has binary inputs and outputs of type B3 or B4
        /// </summary>
        public bool HardwareB;

        #region Public properties

        /// <summary>
        /// Primary functions text
        /// </summary>
        public string PrimaryFunctionsText
        {
            get
            {
                return primaryFunctionsText;
            }
            set
            {
                // A value equal to the full type name of the check-box item class is ignored, so
                // the text keeps its previous content and no change notification is raised.
                if (value != typeof(CheckBoxItemObjectViewModel).FullName)
                {
                    primaryFunctionsText = value;
                    RaisePropertyChanged("PrimaryFunctionsText");
                }
            }
        }

        /// <summary>
        /// Secondary functions text
        /// </summary>
        public string SecondaryFunctionsText
        {
            get
            {
                return secondaryFunctionsText;
            }
            set
            {
                // Same guard as the primary text: a value equal to the item type's full name
                // leaves the text and notifications untouched.
                if (value != typeof(CheckBoxItemObjectViewModel).FullName)
                {
                    secondaryFunctionsText = Resources.Standard;
                    RaisePropertyChanged("SecondaryFunctionsText");
                }
            }
        }

        /// <summary>
        /// Can update primary and secondary functions check box lists
        /// </summary>
        public bool CanUpdateCheckBoxList
        {
            // Plain flag with no change notification, so bindings are not told when it flips.
            get { return canUpdateCheckBoxList; }
            set { canUpdateCheckBoxList = value; }
        }

        /// <summary>
        /// Window Title (uses resources file in order to support different languages)
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return Resources.Configure_the_Equipment;
            }
        }

        #region Radio buttons

        /// <summary>
        /// DR60 Label
        /// </summary>
        public string DR60Label
        {
            get
            {
                //do not translate
                return "DR60";
            }
        }
        #endregion

        #region Cortec label onwards labels (they are used to display each option of the cortec)

        /// <summary>
        /// Cortec label (this label is on the right of the cortec number)
        /// </summary>
        public string CortecLabel
        {
            get
            {
                return Resources.Cortec;
            }
        }

        /// <summary>
        /// Power supply label
        /// </summary>
        public string PowerSupplyLabel
        {
            get
            {
                return Resources.Power_Supply;
            }
        }

        /// <summary>
        /// Hardware options label
        /// </summary>
        public string HardwareOptionsLabel
        {
            get
            {
                return Resources.Hardware_Options;
            }
        }

        /// <summary>
        /// Binary Inputs and Outputs Label
        /// </summary>
        public string BinaryInputsOutputsLabel
        {
            get
            {
                return Resources.Binary_Inputs_and_Outputs;
            }
        }

        /// <summary>
        /// Flexible Inputs and Outputs Label
        /// </summary>
        public string FlexibleInputsAndOutputsLabel
        {
            get
            {
                return Resources.Flexible_Inputs_and_Outputs;
            }
        }

        /// <summary>
        /// Primary Functions Label
        /// </summary>
        public string PrimaryFunctionsLabel
        {
            get
            {
                return Resources.Primary_Functions;
            }
        }

        /// <summary>
        /// Secondary Functions Label
        /// </summary>
        public string SecondaryFunctionsLabel
        {
            get
            {
                return Resources.Secondary_Functions;
            }
        }

        /// <summary>
        /// Firmware Version Label
        /// </summary>
        public string FirmwareVersionLabel
        {
            get
            {
                return Resources.Firmware_Version;
            }
        }
        #endregion

        #region Power supply options

        /// <summary>
        /// Power supply items source (this is the data that fills the combobox)
        /// </summary>
        public Dictionary<string, string> PowerSupplyItemSource
        {
            get
            {
                // The keys are the codes that go into the part number; the values are only the
                // localized display text, and a new dictionary is built on each read.
                return new Dictionary<string, string>
                {
                    { "1", Resources.Power_Supply_Option_1 },
                    { "3", Resources.Power_Supply_Option_3 }
                };
            }
        }

        #endregion

        #region Hardware options

        /// <summary>
        /// Hardware options items source (this is the data that fills the combobox)
        /// </summary>
        public Dictionary<string, string> HardwareOptionsItemSource
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "E", Resources.Hardware_Options_E },
                    { "O", Resources.Hardware_Options_O }
                   
                };
            }
        }

        #endregion

        #region Binary Inputs and Outputs options

        /// <summary>
        /// Binary inputs and outputs items source (this is the data that fills the combobox)
        /// </summary>
        public Dictionary<string, string> BinaryInputsOutputsItemSource
        {
            get
            {
                // "XX" marks an empty slot; only when all six slots hold "XX" does
                // `CheckCortecInputs` ask before continuing.
                return new Dictionary<string, string>
                {
                    { "B1", Resources.Binary_Inputs_Outputs_Option_B1 },
                    { "B2", Resources.Binary_Inputs_Outputs_Option_B2 },
                    { "B3", Resources.Binary_Inputs_Outputs_Option_B3 },
                    { "B4", Resources.Binary_Inputs_Outputs_Option_B4 },
                    { "XX", string.Format("{0} = {1}","XX", Resources.Not_installed) }
                };
            }
        }


        #endregion

        #region Flexible Inputs and Outputs

        /// <summary>
        /// Flexible inputs and outputs items source (this is the data that fills the combobox)
        /// </summary>
        public Dictionary<string, string> FlexibleInputsOutputsItemSource
        {
            get
            {
                // Flexible slots also offer B1 to B4, which is why `VerifyBinaryBoardType` checks
                // these four slots as well as the two binary slots.
                return new Dictionary<string, string>
                {
                    { "B1", Resources.Binary_Inputs_Outputs_Option_B1 },
                    { "B2", Resources.Binary_Inputs_Outputs_Option_B2 },
                    { "B3", Resources.Binary_Inputs_Outputs_Option_B3 },
                    { "B4", Resources.Binary_Inputs_Outputs_Option_B4 },
                    { "ME", Resources.Flexible_Inputs_Outpus_Option_ME },
                    { "P1", Resources.Flexible_Inputs_Outpus_Option_P1 },
                    { "P5", Resources.Flexible_Inputs_Outpus_Option_P5 },
                    { "DC", Resources.Flexible_Inputs_Outpus_Option_DC },
                    { "XX", string.Format("{0} = {1}","XX", Resources.Not_installed) }
                };
            }
        }
        #endregion

        #region Primary functions

        /// <summary>
        /// Primary functions items source (this is the data that fills the check box list)
        /// </summary>
        public ObservableCollection<CheckBoxItemObjectViewModel> PrimaryFunctionsItemSource
        {
            get
            {
                return primaryFunctionsItemSource;
            }
            set
            {
                primaryFunctionsItemSource = value;
                RaisePropertyChanged("PrimaryFunctionsItemSource");
            }
        }

        #endregion

        #region Secondary Functions options

        /// <summary>
        /// Secondary functions items source (this is the data that fills the check box list)
        /// </summary>
        public ObservableCollection<CheckBoxItemObjectViewModel> SecondaryFunctionsItemSource
        {
            get
            {
                return secondaryFunctionsItemSource;
            }
            set
            {
                secondaryFunctionsItemSource = value;
                RaisePropertyChanged("SecondaryFunctionsItemSource");
            }
        }
        #endregion

        #region Firmware Version options

        /// <summary>
        /// Firmware version items source (this is the data that fills the combobox)
        /// </summary>
        public Dictionary<string, string> FirmwareVersionItemSource
        {
            get
            {
                // Only one firmware code is offered, and it matches the constructor's default
                // selection.
                return new Dictionary<string, string>
                {
                    { "02", "02" }
                };
            }
        }
        #endregion

        /// <summary>
        /// Selected power supply
        /// </summary>
        public string SelectedPowerSupply
        {
            get
            {
                return selectedPowerSupply;
            }
            set
            {
                selectedPowerSupply = value;
                RaisePropertyChanged("SelectedPowerSupply");
            }
        }

        /// <summary>
        /// Selected Hardware Options
        /// </summary>
        public string SelectedHardwareOptions
        {
            get
            {
                return selectedHardwareOptions;
            }
            set
            {
                selectedHardwareOptions = value;
                RaisePropertyChanged("SelectedHardwareOptions");
            }
        }

        /// <summary>
        /// Selected binary inputs and outputs 1
        /// </summary>
        public string SelectedBinaryInputsOutputs_1
        {
            get
            {
                return selectedBinaryInputsOutputs_1;
            }
            set
            {
                selectedBinaryInputsOutputs_1 = value;
                RaisePropertyChanged("SelectedBinaryInputsOutputs_1");
            }
        }

        /// <summary>
        /// Selected binary inputs and outputs 2
        /// </summary>
        public string SelectedBinaryInputsOutputs_2
        {
            get
            {
                return selectedBinaryInputsOutputs_2;
            }
            set
            {
                selectedBinaryInputsOutputs_2 = value;
                RaisePropertyChanged("SelectedBinaryInputsOutputs_2");
            }
        }

        /// <summary>
        /// Selected flexible inputs and outputs 1
        /// </summary>
        public string SelectedFlexibleInputsOutputs_1
        {
            get
            {
                return selectedFlexibleInputsOutputs_1;
            }
            set
            {
                selectedFlexibleInputsOutputs_1 = value;
                RaisePropertyChanged("SelectedFlexibleInputsOutputs_1");
            }
        }

        /// <summary>
        /// Selected flexible inputs and outputs 2
        /// </summary>
        public string SelectedFlexibleInputsOutputs_2
        {
            get
            {
                return selectedFlexibleInputsOutputs_2;
            }
            set
            {
                selectedFlexibleInputsOutputs_2 = value;
                RaisePropertyChanged("SelectedFlexibleInputsOutputs_2");
            }
        }

        /// <summary>
        /// Selected flexible inputs and outputs 3
        /// </summary>
        public string SelectedFlexibleInputsOutputs_3
        {
            get
            {
                return selectedFlexibleInputsOutputs_3;
            }
            set
            {
                selectedFlexibleInputsOutputs_3 = value;
                RaisePropertyChanged("SelectedFlexibleInputsOutputs_3");
            }
        }

        /// <summary>
        /// Selected flexible inputs and outputs 4
        /// </summary>
        public string SelectedFlexibleInputsOutputs_4
        {
            get
            {
                return selectedFlexibleInputsOutputs_4;
            }
            set
            {
                selectedFlexibleInputsOutputs_4 = value;
                RaisePropertyChanged("SelectedFlexibleInputsOutputs_4");
            }
        }

        /// <summary>
        /// Selected primary functions part 1
        /// </summary>
        public string SelectedPrimaryFunctionsPart1
        {
            get
            {
                return selectedPrimaryFunctionsPart1;
            }
            set
            {
                selectedPrimaryFunctionsPart1 = value;
                // The PMU check box is set from the new code first, then the text is rebuilt from
                // the list; the flag is false for both steps, and notification is raised last.
                CanUpdateCheckBoxList = false;
                //update list
                SetListPrimaryFunctionsPart1();
                //print items selected
                PrimaryFunctionsText = GetFunctionsText(PrimaryFunctionsItemSource);
                CanUpdateCheckBoxList = true;
                RaisePropertyChanged("SelectedPrimaryFunctionsPart1");
            }
        }

        /// <summary>
        /// Selected primary functions part 2
        /// </summary>
        public string SelectedPrimaryFunctionsPart2
        {
            get
            {
                return selectedPrimaryFunctionsPart2;
            }
            set
            {
                selectedPrimaryFunctionsPart2 = value;
                // Same order as part 1, but the four recorder check boxes are set from option sets
                // looked up by the part-2 code.
                CanUpdateCheckBoxList = false;
                // update list
                SetListPrimaryFunctionsPart2();
                //print items selected
                PrimaryFunctionsText = GetFunctionsText(PrimaryFunctionsItemSource);
                CanUpdateCheckBoxList = true;
                RaisePropertyChanged("SelectedPrimaryFunctionsPart2");
            }
        }

        /// <summary>
        /// Selected secondary functions
        /// </summary>
        public string SelectedSecondaryFunctions
        {
            get
            {
                return selectedSecondaryFunctions;
            }
            set
            {
                // Unlike the primary setters, this one leaves `CanUpdateCheckBoxList` as it is
                // while the standard check box and text are rewritten.
                selectedSecondaryFunctions = value;
                //update list
                SetListSecondaryFunctions();
                //print items selected
                SecondaryFunctionsText = GetFunctionsText(SecondaryFunctionsItemSource);
                RaisePropertyChanged("SelectedSecondaryFunctions");
            }
        }

        /// <summary>
        /// Selected firmware version
        /// </summary>
        public string SelectedFirmwareVersion
        {
            get
            {
                return selectedFirmwareVersion;
            }
            set
            {
                selectedFirmwareVersion = value;
                // Each firmware selection recomputes the shared configuration version, so any
                // version set earlier is replaced whenever this setter runs.
                Parameters.ConfigVersion = Utility.GetConfigVersionFromFirmware(selectedFirmwareVersion);
                RaisePropertyChanged("SelectedFirmwareVersion");
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CortecViewModel()
        {
            SelectedPowerSupply = "1";
            SelectedHardwareOptions = "O";
            SelectedBinaryInputsOutputs_1 = "B1";
            SelectedBinaryInputsOutputs_2 = "B1";
            SelectedFlexibleInputsOutputs_1 = "P1";
            SelectedFlexibleInputsOutputs_2 = "P1";
            SelectedFlexibleInputsOutputs_3 = "P1";
            SelectedFlexibleInputsOutputs_4 = "P1";
            SelectedFirmwareVersion = "02";
            // Runs after the firmware setter, so at construction the version ends up as 2.1 rather
            // than the value derived from "02".
            Parameters.ConfigVersion = 2.1m;
            CanUpdateCheckBoxList = true;
            // Initialization of the lists
            primaryFunctionsItemSource = new ObservableCollection<CheckBoxItemObjectViewModel>();
            secondaryFunctionsItemSource = new ObservableCollection<CheckBoxItemObjectViewModel>();
            // Writes the backing field directly, because the property setter calls `Find` on the
            // still-empty list and would then dereference a null item.
            selectedPrimaryFunctionsPart1 = "0";
            // Must run before `UpdatePrimaryList` and `UpdateSecondaryList`, whose setters look
            // items up by `Position`.
            InitLists();
            //Create Text primary functions
            UpdatePrimaryList();
            // Create secondary functions text
            UpdateSecondaryList();
        }

        /// <summary>
        /// Cancel the window
        /// </summary>
        
        protected override void CancelClick()
        {
            // Cancel closes with false, while `Close` passes true.
            RaiseCloseRequested(false);
        }
        
        public string SelectedPartNumber
        {
            get
            {
                // Fields are concatenated in a fixed order with no separators, and a null field
                // adds nothing. With the defaults (PMU off, four recorders on, standard on) it
                // reads "DR601OB1B1P1P1P1P10F102".
                return string.Format(
                    "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}",
                    "DR60", SelectedPowerSupply, SelectedHardwareOptions, SelectedBinaryInputsOutputs_1, SelectedBinaryInputsOutputs_2,
                    SelectedFlexibleInputsOutputs_1,
                    SelectedFlexibleInputsOutputs_2, SelectedFlexibleInputsOutputs_3,
                    SelectedFlexibleInputsOutputs_4, SelectedPrimaryFunctionsPart1, SelectedPrimaryFunctionsPart2,
                    SelectedSecondaryFunctions, SelectedFirmwareVersion);
            }
        }
        
        public void SetSelectedConfigVersion(decimal? configVersion)
        {
            // Accepts null, which `Parameters.ConfigVersion` then holds as is.
            Parameters.ConfigVersion = configVersion;
        }

        /// <summary>
        /// Cortec validation
        /// </summary>
        /// <returns></returns>
        public bool CheckCortecInputs()
        {
            // Checks run in a fixed order: empty codes, then board mixing, then the no-I/O
            // question. The first failure returns false before anything is written to `Parameters`
            // or `HardwareB`.
            if (!IsSelectedPartNumberValid())
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_Cortec);
                return false;
            }

            var isB1 = VerifyBinaryBoardType("B1");
            var isB2 = VerifyBinaryBoardType("B2");
            var isB3 = VerifyBinaryBoardType("B3");
            var isB4 = VerifyBinaryBoardType("B4");
            // A board is counted in whichever of the six slots it sits. For example, B1 in binary
            // slot 1 and B3 in flexible slot 2 gives isB1 and isB3, so the selection is rejected.
            if ((isB1 || isB2) && (isB3 || isB4))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Binary_inputs_and_outputs_are_not_compatible_Please_do_not_use_B1_and_B2_boards_with_B3_and_B4_boards);
                return false;
            }

            if (VerifyInputsOutputs())
            {
                // Only an explicit Yes lets validation go on; any other answer returns false.
                if (GetService<IMessageBoxService>().ShowQuestionMessage(Resources.Do_you_want_to_continue_without_inputs_or_outputs_configured, false) != MessageBoxResult.Yes)
                    return false;
            }

            // Reached only after every check passes, so the shared part number and `HardwareB`
            // always describe a validated selection.
            Parameters.SelectedPartNumber = SelectedPartNumber;
            //HardwareB means has Binary inputs and outputs type B3 or B4
            HardwareB = isB3 || isB4;
            return true;
        }

        /// <summary>
        /// Update the primary functions text and lists (it is called when power functions change status)
        /// </summary>
        public void UpdatePrimaryList()
        {
            PrimaryFunctionsText = GetFunctionsText(PrimaryFunctionsItemSource);
            // PMU (position 0) alone forms part 1, and the four recorders (positions 1 to 4) form
            // part 2, since their bit weights restart at 1.
            var partOne = new ObservableCollection<CheckBoxItemObjectViewModel>(PrimaryFunctionsItemSource.Where(o => o.Position == 0));
            var partTwo = new ObservableCollection<CheckBoxItemObjectViewModel>(PrimaryFunctionsItemSource.Where(o => o.Position > 0));
            // Setting the codes through the properties makes those setters rewrite the check boxes
            // from the codes and rebuild the text. For example, waveform and trend checked give 1
            // + 8 = 9, so part 2 becomes "9".
            SelectedPrimaryFunctionsPart1 = GetSelectedFunctions(partOne);
            SelectedPrimaryFunctionsPart2 = GetSelectedFunctions(partTwo);
        }

        public void UpdateSecondaryList()
        {
            SecondaryFunctionsText = GetFunctionsText(SecondaryFunctionsItemSource);
            // With the one standard item checked the code is "1"; unchecked it is "0".
            SelectedSecondaryFunctions = GetSelectedFunctions(SecondaryFunctionsItemSource);
        }
        
        public void Close()
        {
            RaiseCloseRequested(true);
        }

        /// <summary>
        /// Verify the binary board type
        /// </summary>
        /// <param name="type">Board type (B1, B2, B3, B4, ...)</param>
        /// <returns></returns>
        private bool VerifyBinaryBoardType(string type)
        {
            // True if any of the six slots, binary or flexible, holds the given board code.
            return SelectedBinaryInputsOutputs_1 == type ||
                   SelectedBinaryInputsOutputs_2 == type ||
                   SelectedFlexibleInputsOutputs_1 == type ||
                   SelectedFlexibleInputsOutputs_2 == type ||
                   SelectedFlexibleInputsOutputs_3 == type ||
                   SelectedFlexibleInputsOutputs_4 == type;
        }


        /// <summary>
        /// Verify if the cortec has no inputs or outputs configured
        /// </summary>
        /// <returns></returns>
        private bool VerifyInputsOutputs()
        {
            // True only when every one of the six slots is "XX"; a single installed board makes it
            // false.
            return SelectedBinaryInputsOutputs_1 == "XX" &&
                   SelectedBinaryInputsOutputs_2 == "XX" &&
                   SelectedFlexibleInputsOutputs_1 == "XX" &&
                   SelectedFlexibleInputsOutputs_2 == "XX" &&
                   SelectedFlexibleInputsOutputs_3 == "XX" &&
                   SelectedFlexibleInputsOutputs_4 == "XX";
        }
        
        private bool IsSelectedPartNumberValid()
        {
            // The three function codes each request focus on their named field before failing, and
            // the first empty one wins.
            if (String.IsNullOrEmpty(SelectedPrimaryFunctionsPart1))
            {
                RaiseSetFocusRequested("PRIMARY_FUNCTIONS_PART1");
                return false;
            }
            if (String.IsNullOrEmpty(SelectedPrimaryFunctionsPart2))
            {
                RaiseSetFocusRequested("PRIMARY_FUNCTIONS_PART2");
                return false;
            }
            if (String.IsNullOrEmpty(SelectedSecondaryFunctions))
            {
                RaiseSetFocusRequested("SECONDARY_FUNCTIONS");
                return false;
            }
            // The remaining codes fail without any focus request; null and empty both count as
            // missing.
            return !String.IsNullOrEmpty(SelectedPowerSupply) &&
                !String.IsNullOrEmpty(SelectedHardwareOptions) &&
                !String.IsNullOrEmpty(SelectedBinaryInputsOutputs_1) &&
                !String.IsNullOrEmpty(SelectedBinaryInputsOutputs_2) &&
                !String.IsNullOrEmpty(SelectedFlexibleInputsOutputs_1) &&
                !String.IsNullOrEmpty(SelectedFlexibleInputsOutputs_2) &&
                !String.IsNullOrEmpty(SelectedFlexibleInputsOutputs_3) &&
                !String.IsNullOrEmpty(SelectedFlexibleInputsOutputs_4) &&
                !String.IsNullOrEmpty(SelectedFirmwareVersion);
        }


        /// <summary>
        /// Create all items for lists (to fill check box list)
        /// </summary>
        private void InitLists()
        {
            // Arguments are name, description, default check state, position and bit exponent. The
            // recorders get weights 1, 2, 4 and 8, so part 2 ranges from "0" to "F"; PMU gets
            // weight 1 in part 1.
            PrimaryFunctionsItemSource = new ObservableCollection<CheckBoxItemObjectViewModel>
            {
                CreateItem(Resources.PMU, Resources.PMU_Cortec, false, 0, 0),
                CreateItem(Resources.Waveform, Resources.Waveform_Recorder, true, 1, 0),
                CreateItem(Resources.Disturbance, Resources.Disturbance_Recorder, true, 2, 1),
                CreateItem(Resources.Continuous_Disturbance, Resources.Continuous_Disturbance_Recorder, true, 3, 2),
                CreateItem(Resources.Trend, Resources.Trend_Recorder, true, 4, 3)
            };
            // Only one secondary item exists, with position 0 and weight 1.
            SecondaryFunctionsItemSource = new ObservableCollection<CheckBoxItemObjectViewModel>
            {
                CreateItem(Resources.Standard, Resources.Standard_Issue, true, 0,0)
            };
        }

        /// <summary>
        /// Create check box item
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="isSelected"></param>
        /// <param name="position"></param>
        /// <param name="positionValue"></param>
        /// <returns></returns>
        private CheckBoxItemObjectViewModel CreateItem(string name, string description, bool isSelected, int position, int positionValue)
        {
            // `PositionValue` is 2 raised to `positionValue`, converted to int, so exponents 0 to
            // 3 give 1, 2, 4 and 8.
            return new CheckBoxItemObjectViewModel 
            { 
                Name = name, Description = description, 
                IsSelected = isSelected, Position = position, 
                PositionValue = Convert.ToInt32(Math.Pow(2.0, positionValue))
            };
        }

        /// <summary>
        /// Get primary and secondary functions of the cortec
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private string GetFunctionsText(ObservableCollection<CheckBoxItemObjectViewModel> items)
        {
            var text = string.Empty;
            foreach(var item in items)
            {
                if (item.IsSelected)
                {
                    // Each selected name is followed by ", ". For example, Waveform and Trend
                    // build "Waveform, Trend, ".
                    text += string.Format("{0}, ", item.Name);
                }
            }

            if (text != string.Empty)
            {
                // Trailing whitespace is removed first and then trailing commas, so "Waveform,
                // Trend, " becomes "Waveform, Trend"; with nothing selected the empty string is
                // returned unchanged.
                text = text.TrimEnd();
                text = text.TrimEnd(',');
            }

            return text;
        }

        /// <summary>
        /// Get selected functions (primary and secondary)
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private string GetSelectedFunctions(ObservableCollection<CheckBoxItemObjectViewModel> items)
        {
            var value = 0;
            foreach (var item in items)
            {
                if (item.IsSelected)
                {
                    value += item.PositionValue;
                }
            }
            // The sum of the selected weights is written in uppercase hex with no padding. For
            // example, 1 + 2 + 4 + 8 = 15 gives "F", and no selection gives "0".
            return value.ToString("X");
        }
        

        /// <summary>
        /// Update the primary functions part 1 list of check box
        /// </summary>
        private void SetListPrimaryFunctionsPart1()
        {
            //ToList is necessary, because the foreach fails
            var pmu = PrimaryFunctionsItemSource.ToList().Find(o => o.Position == 0);
            // PMU is checked only when the part-1 code is exactly "1"; any other code, including
            // null, unchecks it.
            pmu.IsSelected = SelectedPrimaryFunctionsPart1 == "1";
        }

        /// <summary>
        ///  Update the primary functions part 2 list of check box
        /// </summary>
        private void SetListPrimaryFunctionsPart2()
        {
            //ToList is necessary, because the foreach fails
            var waveform = PrimaryFunctionsItemSource.ToList().Find(o => o.Position == 1);
            var disturbance = PrimaryFunctionsItemSource.ToList().Find(o => o.Position == 2);
            var contDisturbance = PrimaryFunctionsItemSource.ToList().Find(o => o.Position == 3);
            var trend = PrimaryFunctionsItemSource.ToList().Find(o => o.Position == 4);
            // Each recorder is checked when its option set in `DR60Constants` contains the part-2
            // code. This is how a hex code such as "F" maps back onto the four check boxes.
            waveform.IsSelected = Util.DR60Constants.CortecWaveformOptions.Contains(SelectedPrimaryFunctionsPart2);
            disturbance.IsSelected = Util.DR60Constants.CortecDisturbanceOptions.Contains(SelectedPrimaryFunctionsPart2);
            contDisturbance.IsSelected = Util.DR60Constants.CortecContinuousDisturbanceOptions.Contains(SelectedPrimaryFunctionsPart2);
            trend.IsSelected = Util.DR60Constants.CortecTrendOptions.Contains(SelectedPrimaryFunctionsPart2);
        }


        /// <summary>
        /// Update the secondary functions list of check box
        /// </summary>
        private void SetListSecondaryFunctions()
        {
            //ToList is necessary, because the foreach fails
            var standard = SecondaryFunctionsItemSource.ToList().Find(o => o.Position == 0);
            // The standard check box is cleared first and re-checked only for the code "1", so any
            // other code, including null, leaves it unchecked.
            standard.IsSelected = false;
            if (SelectedSecondaryFunctions == "1")
                standard.IsSelected = true;
        }
    }
}
