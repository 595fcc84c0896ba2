/*
 * Backs a WPF DNP3 settings page. Label properties supply localized text, and the bound properties
 * read and write fields of a DNP3Configuration directly, turning millisecond timeouts into seconds
 * and raising change notices for the enable flags derived from them. Load swaps in a
 * configuration, loads it, refreshes every binding and then calls InitUI. InitUI fills the given
 * Grid with a header row and one row per DNP3 object, except binary outputs; each row is a nested
 * UIObject with a number label, a description label and a variation combo box. Save copies each
 * combo box's variation back into the configuration and saves it, and any error string from load
 * or save is shown through the message box service.
 */
namespace Components.DNP3.ViewModel
{
    using Components.Base.ViewModel;
    using Components.DNP3.Model;
    using Components.DNP3.Util;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Resource = Components.DNP3.Properties.Resources;

    /// <summary>
    /// The DNP3 view model.
    /// </summary>
    public class DNP3ViewModel : ControlViewModelBase
    {
        // --------------------------------------------
        // Labels
        // --------------------------------------------

        public string EnabledLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Enabled;
            }
        }

        public string DNP3CommunicationLabel
        {
            get
            {
                return Resource.DNP3_Communication;
            }
        }

        public string EthernetLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Ethernet;
            }
        }

        public string SerialPort1Label
        {
            get
            {
                return LanguageResources.Properties.Resources.Serial_Port_1;
            }
        }

        public string SerialPort2Label
        {
            get
            {
                return LanguageResources.Properties.Resources.Serial_Port_2;
            }
        }

        public string MasterIpLabel
        {
            get
            {
                return Resource.Master_Ip_Address;
            }
        }

        public string OutstationAddressLabel
        {
            get
            {
                return Resource.Outstation_Address;
            }
        }

        public string OutstationPortLabel
        {
            get
            {
                return Resource.Outstation_Port;
            }
        }

        public string ApplTimeoutLabel
        {
            get
            {
                // Adds the seconds unit in parentheses because ApplConfirmTimeout is shown in
                // seconds.
                return LanguageResources.Properties.Resources.Application_Timeout + " (" + LanguageResources.Properties.Resources.Second_Unit + ")";
            }
        }

        public string LinkLayerTimeoutLabel
        {
            get
            {
                return Resource.Link_Layer_Timeout + " (" + LanguageResources.Properties.Resources.Second_Unit + ")";
            }
        }

        public string SBOTimeoutLabel
        {
            get
            {
                return Resource.SBO_Timeout;
            }
        }

        public string UnsolicitedLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Unsolicited;
            }
        }

        public string UnsolicitedPowerUpLabel
        {
            get
            {
                return Resource.Enable_unsolicited_reporting;
            }
        }

        public string UnsolicitedMsgServerAddrLabel
        {
            get
            {
                return Resource.Server_address_to_report_to;
            }
        }

        public string MaxDelayLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Max_Delay;
            }
        }

        public string MaxEventsLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Max_Events;
            }
        }

        public string MaskLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Mask;
            }
        }

        public string ObjectsVariationLabel
        {
            get
            {
                return Resource.Objects_Variation;
            }
        }
        public string InputsSelectionLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Inputs_Selection;
            }
        }

        public string AnalogLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Analog;
            }
        }

        public string BinaryLabel
        {
            get
            {
                return LanguageResources.Properties.Resources.Binary;
            }
        }

        // --------------------------------------------
        // Getter/Setters for bindings to UI Controls
        // --------------------------------------------

        // DNP3 Communication

        public bool? IsChecked
        {
            get
            {
                return this.dnp3.DNP3Config.enabled;
            }

            set
            {
                // A null checkbox state is stored as false. The three dependent properties are
                // re-announced because each one is computed from this flag.
                this.dnp3.DNP3Config.enabled = value.HasValue ? value.Value : false;
                this.RaisePropertyChanged("IsEnabled");
                this.RaisePropertyChanged("IsIPv4Enabled");
                this.RaisePropertyChanged("IsUnsolicitedSectionEnabled");
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Turns the nullable IsChecked into a plain bool; only an exact true counts as
                // enabled.
                return IsChecked == true ? true : false;
            }
        }

        public bool IsUnsolicitedMessageEnabled
        {
            get
            {
                return this.dnp3.DNP3Config.UnsolicitedMsg.enableAtPowerUp;
            }

            set
            {
                this.dnp3.DNP3Config.UnsolicitedMsg.enableAtPowerUp = value;
                // IsUnsolicitedSectionEnabled depends on this flag and on IsEnabled, so it is
                // re-announced here.
                this.RaisePropertyChanged("IsUnsolicitedSectionEnabled");
            }
        }

        public bool IsUnsolicitedSectionEnabled
        {
            get
            {
                // The unsolicited controls need both the global enable and the power-up flag to be
                // on.
                return this.IsEnabled && this.IsUnsolicitedMessageEnabled;
            }
        }

        public bool IsIPv4Enabled
        {
            get
            {
                // The IP fields are usable only when DNP3 as a whole and Ethernet are both on.
                return this.IsEnabled && this.IsEthernetEnabled;
            }
        }

        public bool IsEthernetEnabled
        {
            get
            {
                return this.dnp3.DNP3Config.commEthernet;
            }

            set
            {
                this.dnp3.DNP3Config.commEthernet = value;
                // Announces both this property and IsIPv4Enabled, which is derived from it.
                this.RaisePropertyChanged("IsEthernetEnabled");
                this.RaisePropertyChanged("IsIPv4Enabled");
            }
        }

        /// <summary>
        /// Serial port 1 is stored in commSerial0 and port 2 in commSerial1, so the UI number is
        /// one more than the config field suffix.
        /// </summary>
        public bool IsSerial1Enabled
        {
            get
            {
                return this.dnp3.DNP3Config.commSerial0;
            }

            set
            {
                this.dnp3.DNP3Config.commSerial0 = value;
                this.RaisePropertyChanged("IsSerial1Enabled");
            }
        }

        public bool IsSerial2Enabled
        {
            get
            {
                return this.dnp3.DNP3Config.commSerial1;
            }

            set
            {
                this.dnp3.DNP3Config.commSerial1 = value;
                this.RaisePropertyChanged("IsSerial2Enabled");
            }
        }

        public bool? IsLinkLayerEnabled
        {
            get
            {
                return this.dnp3.DNP3Config.linkStatus;
            }

            set
            {
                // Null is stored as false; whether the timeout field is enabled follows this flag.
                this.dnp3.DNP3Config.linkStatus = value.HasValue ? value.Value : false;
                this.RaisePropertyChanged("IsLinkLayerTimeoutEnabled");
            }
        }

        public bool IsLinkLayerTimeoutEnabled
        {
            get
            {
                // Null and false both disable the link layer timeout field.
                if (this.IsLinkLayerEnabled != true)
                {
                    return false;
                }

                return true;
            }
        }

        // Apll Confirmed Timeout

        public double ApplConfirmTimeout
        {
            get
            {
                // The config keeps milliseconds as an integer and the UI shows seconds, so 2500
                // becomes 2.5.
                double timeoutInSec = Convert.ToDouble(this.dnp3.DNP3Config.applConfirmTimeout) / 1000;
                return timeoutInSec;
            }

            set
            {
                // Turns seconds back into whole milliseconds. Convert.ToInt32 rounds to the
                // nearest integer, sending halves to the even one, and throws OverflowException
                // when the product is outside the Int32 range. The 0.01 to 40 second limits below
                // give 10 to 40000 ms.
                this.dnp3.DNP3Config.applConfirmTimeout = Convert.ToInt32(value * 1000.0);
            }
        }

        // Link Layer Timeout

        public double LinkLayerTimeout
        {
            get
            {
                // Uses the same millisecond-to-second conversion as ApplConfirmTimeout.
                return Convert.ToDouble(this.dnp3.DNP3Config.linkStatusPeriod) / 1000;
            }

            set
            {
                // Rounds the same way as ApplConfirmTimeout; the 0.01 to 40 second limits give 10
                // to 40000 ms.
                this.dnp3.DNP3Config.linkStatusPeriod = Convert.ToInt32(value * 1000.0);
            }
        }

        // Outstation Address

        public int OutstationAddr
        {
            get
            {
                return this.dnp3.DNP3Config.outstationAddr;
            }

            set
            {
                // The value goes straight into the config; the range is only exposed through
                // MinAddress and MaxAddress.
                this.dnp3.DNP3Config.outstationAddr = value;
            }
        }

        // Outstation port

        public int OutstationPort
        {
            get
            {
                return this.dnp3.DNP3Config.outstationPort;
            }

            set
            {
                // The value is stored without a range check; MinPort and MaxPort only expose
                // limits.
                this.dnp3.DNP3Config.outstationPort = value;
            }
        }

        // SBO Timeout

        public double SBOTimeout
        {
            get
            {
                return Convert.ToDouble(this.dnp3.DNP3Config.selectTimeout) / 1000;
            }

            set
            {
                // The SBO limits of 0 to 40 seconds give 0 to 40000 ms; unlike the other timeouts,
                // zero is allowed.
                this.dnp3.DNP3Config.selectTimeout = Convert.ToInt32(value * 1000.0);
            }
        }

        // Unsolicited Message Server Address

        public int UnsolicitedMsgServerAddr
        {
            get
            {
                return this.dnp3.DNP3Config.UnsolicitedMsg.serverAddr;
            }

            set
            {
                this.dnp3.DNP3Config.UnsolicitedMsg.serverAddr = value;
            }
        }

        // Ip Addresses

        public string MasterIpAddress
        {
            get
            {
                return this.dnp3.DNP3Config.masterIpAddress;
            }

            set
            {
                // The address text is stored as typed; no format check happens here.
                this.dnp3.DNP3Config.masterIpAddress = value;
            }
        }

        // Max Delay (Events)

        public int DelayMaxVal
        {
            // Fixed limits for each class's max delay input, 0 to 9999; nothing in this class
            // enforces them.
            get
            {
                return 9999;
            }
        }

        public int DelayMinVal
        {
            get
            {
                return 0;
            }
        }

        // Max Events

        public int EventsMaxVal
        {
            get
            {
                // Max events per class range from 1 to 200, so zero events is not offered.
                return 200;
            }
        }

        public int EventsMinVal
        {
            get
            {
                return 1;
            }
        }

        // SpinControls Limits

        public int MaxAddress
        {
            // Fixed spin-control limits; the setters above do not check values against them.
            get
            {
                return 65534;
            }
        }

        public double MaxApplConfirmTimeout
        {
            get
            {
                return 40.0;
            }
        }

        public double MaxLinkLayerTimeout
        {
            get
            {
                return 40.0;
            }
        }

        public int MaxPort
        {
            get
            {
                return 99999;
            }
        }

        public double MaxSBOTimeout
        {
            get
            {
                return 40.0;
            }
        }

        public int MinAddress
        {
            get
            {
                return 0;
            }
        }

        public double MinApplConfirmTimeout
        {
            get
            {
                return 0.01;
            }
        }

        public double MinLinkLayerTimeout
        {
            get
            {
                return 0.01;
            }
        }

        public int MinPort
        {
            get
            {
                return 0;
            }
        }

        public double MinSBOTimeout
        {
            get
            {
                return 0.0;
            }
        }

        // --------------------------------------------
        // object fields
        // --------------------------------------------

        private List<UIObject> uiObjs = new List<UIObject>();
        /// <summary>
        /// grid is the container InitUI rebuilds, and uiObjs holds the row wrappers whose
        /// variations Save reads back.
        /// </summary>
        private Grid grid;
        /// <summary>
        /// Every bound property reads and writes through this configuration, so replacing it in
        /// Load changes what the whole page shows.
        /// </summary>
        private DNP3Configuration dnp3;

        // --------------------------------------------
        // Methods
        // --------------------------------------------

        public DNP3ViewModel(Grid gridObj)
        {
            this.grid = gridObj;
            // Starts with an empty-path configuration, so bindings read before Load have an object
            // to read from.
            this.dnp3 = new DNP3Configuration(string.Empty);
        }

        public void Load(ref DNP3Configuration dnp3)
        {
            this.dnp3 = dnp3;

            // dnp3.Load returns an error string or null; an error is shown and the method still
            // goes on.
            this.TryToShowErrorMsg(dnp3.Load());
            // An empty property name tells bindings that every property changed, so all fields
            // re-read the loaded values before the grid is rebuilt.
            this.RaisePropertyChanged(string.Empty);
            this.InitUI();
        }

        public void InitUI()
        {
            // Removes earlier children, columns and rows, so a repeated call starts from an empty
            // grid.
            this.grid.Children.Clear();
            this.grid.ColumnDefinitions.Clear();
            this.grid.RowDefinitions.Clear();

            // Each column index is the UiObjType value, so the enum order fixes the column order:
            // 0 number, 1 description, 2 variation.
            var uiObjTypes = Utilities.Enumerators<UIObject.UiObjType>();

            // Add headers on the first row

            this.grid.RowDefinitions.Add(new RowDefinition());
            uiObjTypes.ForEach(type =>
            {
                Label header = UIObject.ColumnHeader(type);
                this.grid.ColumnDefinitions.Add(new ColumnDefinition());
                this.grid.Children.Add(header);
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, (int)type);
            });

            // Add corresponding DNP3Objects on next rows
            foreach (var pair in this.dnp3.Objects)
            {
                // Binary outputs get no row, so Save never changes their variation.
                if (pair.Key != DNP3ObjectType.BinaryOutput)
                {
                    this.grid.RowDefinitions.Add(new RowDefinition());
                    var ui = new UIObject(pair.Value);
                    this.uiObjs.Add(ui);
                    uiObjTypes.ForEach(type =>
                    {
                        var uiElement = ui.At(type);
                        this.grid.Children.Add(uiElement);
                        // Count - 1 is the row just added; row 0 holds the headers, so the first
                        // object lands on row 1.
                        Grid.SetRow(uiElement, this.grid.RowDefinitions.Count - 1);
                        Grid.SetColumn(uiElement, (int)type);
                    });
                }
            }
        }

        /// <summary>
        /// Writes each row's variation into the configuration object with the same type key, then
        /// saves; the result of SaveConfiguration is shown only when it is not null.
        /// </summary>
        public void Save()
        {
            // Update variations from UI
            this.uiObjs.ForEach(ui => { this.dnp3.Objects[ui.ObjectType].Variation = ui.Variation; });

            this.TryToShowErrorMsg(this.dnp3.SaveConfiguration());
        }

        public void TryToShowErrorMsg(string error)
        {
            // Only null means success; any other string, even an empty one, opens an error box.
            if (error != null)
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(error);
            }
        }

        public bool IsUnsolicitedMsgEnabled(int dnp3Class)
        {
            return this.dnp3.IsUnsolicitedMsgEnabled(dnp3Class);
        }

        public void SetUnsolicitedMsgEnabled(int dnp3Class, bool? value)
        {
            // The class number is passed through unchanged; a null checkbox state is stored as
            // false.
            bool newValue = value.HasValue ? value.Value : false;
            this.dnp3.SetUnsolicitedMsgEnabled(dnp3Class, newValue);
        }

        /// <summary>
        /// dnp3Class is 1-based, as in DNP3EventClass.Type where Class1 is 1, so class 1 writes
        /// slot 0 of MaxDelay.
        /// </summary>
        public void SetMaxDelay(int dnp3Class, int value)
        {
            if (this.dnp3 != null)
            {
                this.dnp3.MaxDelay[dnp3Class - 1] = value;
            }
        }

        /// <summary>
        /// Uses the same 1-based mapping, so class 3 writes slot 2 of MaxEvents.
        /// </summary>
        public void SetMaxEvents(int dnp3Class, int value)
        {
            if (this.dnp3 != null)
            {
                this.dnp3.MaxEvents[dnp3Class - 1] = value;
            }
        }

        /// <summary>
        /// Reads slot dnp3Class - 1 directly, so class 2 reads slot 1.
        /// </summary>
        public int MaxDelay(int dnp3Class)
        {
            return this.dnp3.MaxDelay[dnp3Class - 1];
        }

        public int MaxEvents(int dnp3Class)
        {
            return this.dnp3.MaxEvents[dnp3Class - 1];
        }

        /// <summary>
        /// Joins the localized class word and the number with a space, so 2 gives the class word
        /// followed by " 2".
        /// </summary>
        public static string LabelClass(int number)
        {
            return LanguageResources.Properties.Resources.Class + " " + number;
        }

        // --------------------------------------------
        // Subclasses
        // --------------------------------------------

        private class UIObject
        {
            // --------------------------------------------
            // Static methods
            // --------------------------------------------

            public enum UiObjType
            {
                /// <summary>
                /// These values double as column indexes 0, 1 and 2 for InitUI, At and Margin.
                /// </summary>
                ObjNumber,
                ObjDescription,
                VarComboBox,
            }

            /// <summary>
            /// Builds a bold, centered header label whose margin matches the cells below it in the
            /// same column.
            /// </summary>
            public static Label ColumnHeader(UiObjType type)
            {
                Label item = new Label();
                item.FontWeight = FontWeights.Bold;
                item.Margin = UIObject.Margin(type);
                item.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                switch (type)
                {
                    case UiObjType.ObjNumber:
                        item.Content = LanguageResources.Properties.Resources.Object;
                        break;
                    case UiObjType.ObjDescription:
                        item.Content = LanguageResources.Properties.Resources.Description;
                        break;
                    case UiObjType.VarComboBox:
                        item.Content = LanguageResources.Properties.Resources.Variation;
                        break;
                }

                return item;
            }

            private static Thickness Margin(UiObjType type)
            {
                // The vertical margin is 2 on each side. Outer columns get 10 on their outside
                // edge and 5 on the inside, and the middle column gets 5 on both sides, so
                // neighbouring cells sit 10 apart and the grid has 10 at each end.
                double tb = 4.0 / 2;
                double lr = 10;
                // Case 0 is ObjNumber and case 2 is VarComboBox.
                switch ((int)type)
                {
                    case 0:
                        return new Thickness(lr, tb, lr / 2, tb);
                    case 2:
                        return new Thickness(lr / 2, tb, lr, tb);
                    default:
                        return new Thickness(lr / 2, tb, lr / 2, tb);
                }
            }

            // --------------------------------------------
            // Fields
            // --------------------------------------------

            private Label objNumber = new Label();
            private Label objDesc = new Label();
            private ComboBox varComboBox = new ComboBox();
            /// <summary>
            /// Holds the model's variation as read at construction; later changes to the model do
            /// not reach it.
            /// </summary>
            private int storedVariation;

            // --------------------------------------------
            // Methods
            // --------------------------------------------

            public UIObject(DNP3Configuration.Object obj)
            {
                // ObjectType is the key that Save uses to find this row's model object again.
                this.ObjectType = obj.Type;
                this.storedVariation = obj.Variation;

                // The number column shows the object's Id, not its type.
                this.objNumber.Content = obj.Id.ToString();
                this.objNumber.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.objNumber.Margin = UIObject.Margin(UiObjType.ObjNumber);

                this.objDesc.Content = DNP3ObjectVariation.Label(obj.Type);
                this.objDesc.Margin = UIObject.Margin(UiObjType.ObjDescription);

                var variations = DNP3ObjectVariation.AllowedVariations(obj.Type);
                this.varComboBox.Margin = UIObject.Margin(UiObjType.VarComboBox);
                // The handler is attached before the items and SelectedIndex are set, so the
                // initial selection already passes through it.
                this.varComboBox.SelectionChanged += this.UserControl_SelectionChanged;
                // The items are Info objects, so the list shows their ToString text and
                // SelectedItem yields an Info.
                variations.ForEach(variation => { this.varComboBox.Items.Add(variation); });
                // FindIndex gives -1 when the model's variation is not offered, for example
                // variation 4 on a binary input, which leaves nothing selected.
                this.varComboBox.SelectedIndex = variations.FindIndex(info => { return info.Id == obj.Variation; });
            }

            /// <summary>
            /// Returns the element for a column; the null branch is reached only for values outside
            /// UiObjType.
            /// </summary>
            public UIElement At(UiObjType type)
            {
                switch (type)
                {
                    case UiObjType.ObjNumber: return this.objNumber;
                    case UiObjType.ObjDescription: return this.objDesc;
                    case UiObjType.VarComboBox: return this.varComboBox;
                    default: return null;
                }
            }

            private void UserControl_SelectionChanged(object sender, RoutedEventArgs e)
            {
                // Marking the routed SelectionChanged event as handled stops it from bubbling up
                // to the elements that contain the combo box.
                e.Handled = true;
            }

            /// <summary>
            /// Set once in the constructor and read by Save as the key into the configuration's
            /// objects.
            /// </summary>
            public DNP3ObjectType ObjectType { get; private set; }

            public int Variation
            {
                get
                {
                    // Reads the live combo box selection. With no selection, the variation read from the model is kept.
                    var info = this.varComboBox.SelectedItem as DNP3ObjectVariation.Info;
                    return info != null ? info.Id : this.storedVariation;
                }
            }
        }
    }
}
