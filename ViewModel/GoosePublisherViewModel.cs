namespace DR60Configurator.ViewModel
{ 
    #region Using Directives

    using Commands;
    using Components.Base.ViewModel;
    using Components.Dataset.Model;
    using DR60Configurator.Extra;
    using DR60Configurator.Model;
    using DR60Configurator.Objects;
    using DR60Configurator.Util;
    using IEC61850.SCL;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Properties = DR60Configurator.Util.Properties;

    #endregion // Using Directives

    /// <summary>
    /// Updates the presentation to match the changes from the model, it can also notify the model of changes that occur in the presentation.
    /// </summary>
    public class GoosePublisherViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Contains all the goose publisher.
        /// </summary>
        private List<GoosePublisherObject> goosePublisherItemSource;

        /// <summary>
        /// Contains all the dataset.
        /// </summary>
        private List<DatasetObject> datasetItemSource;

        /// <summary>
        /// Represents the goose publisher model.
        /// </summary>
        private GOOSE goosePublisher;

        /// <summary>
        /// Command for editing a goose publisher.
        /// </summary>
        private ICommand editGoosePublisherCommand;

        /// <summary>
        /// Command for deleting a goose publisher.
        /// </summary>
        private ICommand deleteGoosePublisherCommand;

        /// <summary>
        /// Command for adding a goose publisher.
        /// </summary>
        private ICommand newGoosePublisherCommand;

        /// <summary>
        /// Command for applying a network interface value in all goose publishers.
        /// </summary>
        private ICommand applyCommand;

        /// <summary>
        /// Indicates if the Select panel is enabled.
        /// </summary>
        private bool selectPanelEnabled;

        /// <summary>
        /// Indicates if the Edit panel is visible.
        /// </summary>
        private bool editPanelVisible;

        /// <summary>
        /// Gets or sets the selected goose publisher.
        /// </summary>
        private GoosePublisherObject selectedGoosePublisher;

        #region Properties

        /// <summary>
        /// Gets the string that represents the New label from the Resource file.
        /// </summary>
        public string NewLabel
        {
            get
            {
                return Properties.Resources.New;
            }
        }

        /// <summary>
        /// Gets the string that represents the Edit label from the Resource file.
        /// </summary>
        public string EditLabel
        {
            get
            {
                return Properties.Resources.Edit;
            }
        }

        /// <summary>
        /// Gets the string that represents the Delete label from the Resource file.
        /// </summary>
        public string DeleteLabel
        {
            get
            {
                return Properties.Resources.Delete;
            }
        }

        /// <summary>
        /// Gets the string that represents the Network Interface label from the Resource file.
        /// </summary>
        public string NetworkInterfaceLabel
        {
            get
            {
                return Properties.Resources.Network_Interface;
            }
        }

        /// <summary>
        /// Gets the string that represents the Apply label from the Resource file.
        /// </summary>
        public string ApplyLabel
        {
            get
            {
                return Properties.Resources.Apply;
            }
        }

        /// <summary>
        /// Gets the string that represents the Message Name label from the Resource file.
        /// </summary>
        public string MessageNameLabel
        {
            get
            {
                return Properties.Resources.Message_Name;
            }
        }

        /// <summary>
        /// Gets the string that represents the Description label from the Resource file.
        /// </summary>
        public string DescriptionLabel
        {
            get
            {
                return Properties.Resources.Description;
            }
        }

        /// <summary>
        /// Gets the string that represents the Goose ID label from the Resource file.
        /// </summary>
        public string GooseIDLabel
        {
            get
            {
                return Properties.Resources.Goose_ID;
            }
        }

        /// <summary>
        /// Gets the string that represents the Dataset label from the Resource file.
        /// </summary>
        public string DatasetLabel
        {
            get
            {
                return Properties.Resources.Dataset;
            }
        }

        /// <summary>
        /// Gets the string that represents the APP ID label from the Resource file.
        /// </summary>
        public string APPIDLabel
        {
            get
            {
                return Properties.Resources.APP_ID;
            }
        }

        /// <summary>
        /// Gets the string that represents the MAC Address label from the Resource file.
        /// </summary>
        public string MACAddressLabel
        {
            get
            {
                return Properties.Resources.MAC_Address;
            }
        }

        /// <summary>
        /// Gets the string that represents the VLAN Priority label from the Resource file.
        /// </summary>
        public string VLANPriorityLabel
        {
            get
            {
                return Properties.Resources.VLAN_Priority;
            }
        }

        /// <summary>
        /// Gets the string that represents the VLAN ID label from the Resource file.
        /// </summary>
        public string VLANIDLabel
        {
            get
            {
                return Properties.Resources.VLAN_ID;
            }
        }

        /// <summary>
        /// Gets the string that represents the Minimum Time label from the Resource file.
        /// </summary>
        public string MinimumTimeLabel
        {
            get
            {
                return Properties.Resources.Minimum_Time;
            }
        }

        /// <summary>
        /// Gets the string that represents the Maximum Time label from the Resource file.
        /// </summary>
        public string MaximumTimeLabel
        {
            get
            {
                return Properties.Resources.Maximum_Time;
            }
        }

        /// <summary>
        /// Gets the string that represents the Encoding label from the Resource file.
        /// </summary>
        public string EncodingLabel
        {
            get
            {
                return Properties.Resources.Encoding;
            }
        }

        /// <summary>
        /// Gets the string that represents the Millisecond Unit label from the Resource file.
        /// </summary>
        public string MillisecondUnit
        {
            get
            {
                return Properties.Resources.Millisecond_Unit;
            }
        }

        /// <summary>
        /// Gets the string that represents the Saved Goose Control Blocks label from the Resource file.
        /// </summary>
        public string SavedGooseControlBlocksLabel
        {
            get
            {
                return Properties.Resources.Saved_Goose_Control_Blocks;
            }
        }

        /// <summary>
        /// Gets the string that represents the Name Id tooltip.
        /// </summary>
        public string NameIdTooltip
        {
            get
            {
                return Common.GetNameToolTip();
            }
        }

        /// <summary>
        /// Gets the string that represents the Description tooltip from the Resource file.
        /// </summary>
        public string DescriptionTooltip
        {
            get
            {
                // Only the listed characters are named here. No check on Description appears in
                // ValidateFields.
                return string.Format("{0}: < , >", Components.Base.Properties.Resources.Except_Characters);
            }
        }

        /// <summary>
        /// Gets the string that represents the MAC Address tooltip from the Resource file.
        /// </summary>
        public string MACAddressTooltip
        {
            get
            {
                return string.Format("{0}: 0-9, a-f, A-F, -", Components.Base.Properties.Resources.Characters_allowed);
            }
        }

        /// <summary>
        /// Gets the string that represents the Vlan Id tooltip.
        /// </summary>
        public string VlanIDTooltip
        {
            get
            {
                return Utility.GetVlanIDTooltip();
            }
        }

        /// <summary>
        /// Gets the string that represents the App Id tooltip.
        /// </summary>
        public string AppIDTooltip
        {
            get
            {
                // Prints "0x0 - 0x3FFF", the same range that ValidateFields enforces for AppID.
                return string.Format("{0}{1:X} - {2}{3:X}", "0x", 0, "0x", 16383);
            }
        }

        /// <summary>
        /// Gets the string that represents the Minimum Time TextBox tooltip.
        /// </summary>
        public string MinimumTimeTooltip
        {
            get
            {
                // The same range that ValidateFields enforces for MinimumTime.
                return string.Format("{0} - {1}", 1, 60000);
            }
        }

        /// <summary>
        /// Gets the string that represents the Maximum Time TextBox tooltip.
        /// </summary>
        public string MaximumTimeTooltip
        {
            get
            {
                // The same range that ValidateFields enforces for MaximumTime.
                return string.Format("{0} - {1}", 4, 60000);
            }
        }

        /// <summary>
        /// Gets the Network Interface most common possible values.
        /// </summary>
        public Dictionary<string, string> NetworkInterfaceItemSource
        {
            get
            {
                return Constants.NetworkInterfaceItemSource;
            }
        }

        /// <summary>
        /// Gets or sets the GoosePublisherItemSource.
        /// </summary>
        public List<GoosePublisherObject> GoosePublisherItemSource
        {
            get
            {
                return this.goosePublisherItemSource;
            }

            set
            {
                // Apply depends on the list's count, so ApplyEnabled is re-raised whenever the
                // list is replaced.
                this.goosePublisherItemSource = value;
                this.RaisePropertyChanged("GoosePublisherItemSource");
                this.RaisePropertyChanged("ApplyEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the DatasetItemSource.
        /// </summary>
        public List<DatasetObject> DatasetItemSource
        {
            get
            {
                return this.datasetItemSource;
            }

            set
            {
                this.datasetItemSource = value;
                this.RaisePropertyChanged("DatasetItemSource");
            }
        }

        /// <summary>
        /// Gets possible priority values from 0 - 7.
        /// </summary>
        public List<int> VLANPriorityItemSource
        {
            get
            {
                // Yields 0 through 7. The count argument of 8 is exclusive of the upper end.
                return Enumerable.Range(0, 8).ToList<int>();
            }
        }

        /// <summary>
        /// Gets possible encoding values from BER or FIXED.
        /// </summary>
        public Dictionary<bool, string> EncodingItemSource
        {
            get
            {
                // The bool key is what Enconding stores: false is BER and true is Fixed. A new
                // dictionary is built on every read.
                return new Dictionary<bool, string>()
                {
                    { false, Properties.Resources.BER },
                    { true, Properties.Resources.Fixed },
                };
            }
        }

        /// <summary>
        /// Gets the command for adding a goose publisher.
        /// </summary>
        public ICommand NewGoosePublisherCommand
        {
            get
            {
                if (this.newGoosePublisherCommand == null)
                {
                    this.newGoosePublisherCommand = new RelayCommand(
                        (param) => this.NewGoosePublisherClick());
                }

                return this.newGoosePublisherCommand;
            }
        }

        /// <summary>
        /// Gets the command for editing a goose publisher.
        /// </summary>
        public ICommand EditGoosePublisherCommand
        {
            get
            {
                if (this.editGoosePublisherCommand == null)
                {
                    this.editGoosePublisherCommand = new RelayCommand(
                        (param) => this.EditGoosePublisherClick());
                }

                return this.editGoosePublisherCommand;
            }
        }

        /// <summary>
        /// Gets the command for deleting a goose publisher.
        /// </summary>
        public ICommand DeleteGoosePublisherCommand
        {
            get
            {
                if (this.deleteGoosePublisherCommand == null)
                {
                    this.deleteGoosePublisherCommand = new RelayCommand(
                        (param) => this.DeleteGoosePublisherClick());
                }

                return this.deleteGoosePublisherCommand;
            }
        }

        /// <summary>
        /// Gets the command for applying a network interface in all the goose publisher.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                if (this.applyCommand == null)
                {
                    this.applyCommand = new RelayCommand(
                        (param) => this.ApplyNetworkInterface());
                }

                return this.applyCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply button is enabled or not.
        /// </summary>
        public bool ApplyEnabled
        {
            get
            {
                // Reads Count directly, so the list must have been assigned before this is bound.
                return this.GoosePublisherItemSource.Count > 0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the SelectPanel is enabled or not.
        /// </summary>
        public bool SelectPanelEnabled
        {
            get
            {
                return this.selectPanelEnabled;
            }

            set
            {
                this.selectPanelEnabled = value;
                this.RaisePropertyChanged("SelectPanelEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the EditPanel is visible or not.
        /// </summary>
        public bool EditPanelVisible
        {
            get
            {
                return this.editPanelVisible;
            }

            set
            {
                this.editPanelVisible = value;
                this.RaisePropertyChanged("EditPanelVisible");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Delete button is enabled or not.
        /// </summary>
        public bool DeleteEnabled
        {
            get
            {
                // Delete is only possible while a block is selected.
                return this.SelectedGoosePublisher != null;
            }
        }

        /// <summary>
        /// Gets or sets the SelectedGoosePublisher.
        /// </summary>
        public GoosePublisherObject SelectedGoosePublisher
        {
            get
            {
                return this.selectedGoosePublisher;
            }

            set
            {
                this.selectedGoosePublisher = value;
                this.RaisePropertyChanged("SelectedGoosePublisher");
                // DeleteEnabled depends on the selection, so it is re-raised together with it.
                this.RaisePropertyChanged("DeleteEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the network interface.
        /// </summary>
        private string networkInterface;
        /// <summary>
        /// Setting this asks the user whether to push the new interface to every saved control
        /// block. The first assignment, from the constructor, finds the backing field still null
        /// and so never prompts. A later change prompts only when at least one block exists.
        /// </summary>
        public string NetworkInterface
        {
            get
            {
                return this.networkInterface;
            }

            set
            {
                // The previous value is captured before the field is overwritten so that a
                // declined change can restore it.
                string originalValue = this.networkInterface;

                if (this.networkInterface != value)
                {
                    this.networkInterface = value;
                    this.RaisePropertyChanged("NetworkInterface");

                    // The null check skips the prompt on the very first assignment. Because of the
                    // short-circuit, Count is read only after that, once the list has been loaded.
                    if (originalValue != null && this.GoosePublisherItemSource.Count > 0)
                    {
                        if (this.GetService<Services.IMessageBoxService>().ShowQuestionMessage(
                            $"{Properties.Resources.Do_you_really_want_to_change_this_configuration}\n{Properties.Resources.This_new_value_will_be_applied_in_all_goose_control_blocks}") == Services.MessageBoxResult.Yes)
                        {
                            // Saves the new interface into every listed block immediately,
                            // independently of the edit panel's OK/Cancel.
                            this.ApplyNetworkInterface();
                        }
                        else
                        {
                            // The revert is queued on the dispatcher rather than applied inline.
                            // The field and notification then change after the binding's current
                            // update has finished, so the bound control shows the restored value
                            // instead of keeping the one just typed.
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                this.networkInterface = originalValue;
                                this.RaisePropertyChanged("NetworkInterface");
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the message name.
        /// </summary>
        private string messageName;
        public string MessageName
        {
            get
            {
                return this.messageName;
            }

            set
            {
                this.messageName = value;
                this.RaisePropertyChanged("MessageName");
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        private string description;
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the goose id.
        /// </summary>
        private string gooseID;
        public string GooseID
        {
            get
            {
                return this.gooseID;
            }

            set
            {
                this.gooseID = value;
                this.RaisePropertyChanged("GooseID");
            }
        }

        /// <summary>
        /// Gets or sets the dataset.
        /// </summary>
        private string dataset;
        public string Dataset
        {
            get
            {
                return this.dataset;
            }

            set
            {
                this.dataset = value;
                this.RaisePropertyChanged("Dataset");
            }
        }

        /// <summary>
        /// Gets or sets the app id.
        /// </summary>
        private string appID;
        public string AppID
        {
            get
            {
                return this.appID;
            }

            set
            {
                this.appID = value;
                this.RaisePropertyChanged("AppID");
            }
        }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        private string macAddress; 
        public string MACAddress
        {
            get
            {
                return this.macAddress;
            }

            set
            {
                this.macAddress = value;
                this.RaisePropertyChanged("MACAddress");
            }
        }

        /// <summary>
        /// Gets or sets the vlan priority.
        /// </summary>
        private int vlanPriority;
        public int VLANPriority
        {
            get
            {
                return this.vlanPriority;
            }

            set
            {
                this.vlanPriority = value;
                this.RaisePropertyChanged("VLANPriority");
            }
        }

        /// <summary>
        /// Gets or sets the vlan id.
        /// </summary>
        private string vlanID;
        public string VLANID
        {
            get
            {
                return this.vlanID;
            }

            set
            {
                this.vlanID = value;
                this.RaisePropertyChanged("VLANID");
            }
        }

        /// <summary>
        /// Gets or sets the minimun time.
        /// </summary>
        private string minimumTime;
        public string MinimumTime
        {
            get
            {
                return this.minimumTime;
            }

            set
            {
                this.minimumTime = value;
                this.RaisePropertyChanged("MinimumTime");
            }
        }

        /// <summary>
        /// Gets or sets the maximum time.
        /// </summary>
        private string maximumTime;
        public string MaximumTime
        {
            get
            {
                return this.maximumTime;
            }

            set
            {
                this.maximumTime = value;
                this.RaisePropertyChanged("MaximumTime");
            }
        }

        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        private bool encoding;
        public bool Enconding
        {
            get
            {
                return this.encoding;
            }

            set
            {
                this.encoding = value;
                // The notification name must match the property's spelling, Enconding, or bindings
                // to it are not refreshed.
                this.RaisePropertyChanged("Enconding");
            }
        }
        #endregion // Properties

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GoosePublisherViewModel()
        {
            // The item sources must be assigned before NetworkInterface. Setting
            // GoosePublisherItemSource also raises ApplyEnabled, which reads its Count, so that
            // list must not be null once bindings evaluate it.
            tLDevice scl = Parameters.ActiveConfiguration.GetLDevice("BSE");

            this.goosePublisher = new GOOSE(scl);
            this.DatasetItemSource = DatasetModel.LoadDatasets(scl);
            this.GoosePublisherItemSource = this.goosePublisher.LoadGoosePublisher();
            // Gives the first value to the network interface field. Because the field was null,
            // this assignment neither prompts nor applies anything to the blocks.
            this.NetworkInterface = "eth0";

            // The screen starts in selection mode with the edit panel hidden.
            this.SelectPanelEnabled = true;
        }

        /// <summary>
        /// Previews the user's click on the New button of a goose control block.
        /// </summary>
        private void NewGoosePublisherClick()
        {
            if (this.goosePublisher.ValidateNewGooseControlBlock())
            {
                if (this.DatasetItemSource != null && this.DatasetItemSource.Count > 0)
                {
                    // Clearing the selection is what makes OkClick treat the save as a new block
                    // and not as an edit.
                    this.SelectedGoosePublisher = null;
                    this.EditPanelVisible = true;
                    this.SelectPanelEnabled = false;
                    this.MessageName = "GOCB";
                    this.Description = "GOOSE Control Block";
                    this.GooseID = "GOID";
                    // The dataset starts empty, so ValidateFields rejects the block until the user
                    // picks one from the list.
                    this.Dataset = string.Empty;
                    this.AppID = "0x1000";
                    this.MACAddress = "01-0C-CD-01-00-00";
                    this.VLANID = "0x000";
                    this.VLANPriority = 4;
                    // The defaults 1 and 4 are the lowest values ValidateFields accepts for the
                    // minimum and maximum time.
                    this.MinimumTime = 1.ToString();
                    this.MaximumTime = 4.ToString();
                    // false selects BER in EncodingItemSource.
                    this.Enconding = false;

                    this.RaiseEditStarted();
                }
                else
                {
                    // The list is reloaded before the dataset error is shown, so the grid reflects
                    // stored data.
                    this.GoosePublisherItemSource = this.goosePublisher.LoadGoosePublisher();
                    this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.No_data_set_available);
                    this.RaiseEditEnded();
                }
            }
            else
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Max_number_of_allowed_goose_control_block_has_been_exceeded);
                this.RaiseEditEnded();
            }
        }

        /// <summary>
        /// Previews the user's click on the Edit button of a goose control block.
        /// </summary>
        private void EditGoosePublisherClick()
        {
            this.EditPanelVisible = true;
            this.SelectPanelEnabled = false;
            this.MessageName = this.SelectedGoosePublisher.MessageName;
            this.Description = this.SelectedGoosePublisher.Description;
            this.GooseID = this.SelectedGoosePublisher.GooseID;
            this.Dataset = this.SelectedGoosePublisher.Dataset;
            this.AppID = this.SelectedGoosePublisher.AppID;
            this.MACAddress = this.SelectedGoosePublisher.MACAddress;
            this.VLANPriority = this.SelectedGoosePublisher.VLANPriority;
            this.VLANID = this.SelectedGoosePublisher.VLANID;
            // The times are held as text for the text boxes and converted back to decimal in
            // OkClick.
            this.MaximumTime = this.SelectedGoosePublisher.MaximumTime.ToString();
            this.MinimumTime = this.SelectedGoosePublisher.MinimumTime.ToString();
            this.Enconding = this.SelectedGoosePublisher.Encoding;

            this.RaiseEditStarted();
        }

        /// <summary>
        /// Previews the user's click on the Delete button of a goose control block.
        /// </summary>
        private void DeleteGoosePublisherClick()
        {
            if (this.GetService<Services.IMessageBoxService>().ShowQuestionMessage(Properties.Resources.Remove_this_item) == Services.MessageBoxResult.Yes)
            {
                this.RemoveGoosePublisher();
            }
        }

        /// <summary>
        /// Remove the goose control block.
        /// </summary>
        private void RemoveGoosePublisher()
        {
            this.goosePublisher.RemoveGoosePublisher(this.SelectedGoosePublisher);

            this.SelectedGoosePublisher = null;
            this.SelectPanelEnabled = true;
            this.EditPanelVisible = false;
            this.GoosePublisherItemSource = this.goosePublisher.LoadGoosePublisher();

            this.RaiseEditEnded();
        }

        /// <summary>
        /// Apply a network interface value in all goose publishers.
        /// </summary>
        private void ApplyNetworkInterface()
        {
            foreach (GoosePublisherObject item in this.GoosePublisherItemSource)
            {
                item.NetworkInterface = this.NetworkInterface;
                this.goosePublisher.SaveNetworkInterface(item);
            }
        }

        /// <summary>
        /// Commits the edit panel. A non-null SelectedGoosePublisher means an existing block is
        /// being edited, and null means a new one. Nothing is saved unless ValidateFields and the
        /// name check both pass.
        /// </summary>
        protected override void OkClick()
        {
            if (this.ValidateFields())
            {
                if (this.SelectedGoosePublisher != null)
                {
                    // When editing, the block's current name is passed as the second argument so
                    // that keeping the same name is not taken as a clash with itself.
                    if (!this.goosePublisher.ValidateNewMessageName(this.MessageName, this.SelectedGoosePublisher.MessageName))
                    {
                        this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                        this.RaiseSetFocusRequested("textbox_MessageName");
                        return;
                    }

                    // An edit is stored as remove-then-save. The old block is removed only after
                    // the name check passes, so a rejected rename leaves the stored block
                    // untouched.
                    this.goosePublisher.RemoveGoosePublisher(this.SelectedGoosePublisher);
                }
                else if (!this.goosePublisher.ValidateNewMessageName(this.MessageName, string.Empty))
                {
                    this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                    this.RaiseSetFocusRequested("textbox_MessageName");
                    return;
                }

                GoosePublisherObject gs = new GoosePublisherObject();
                // The new block takes the screen-wide network interface, not a per-block value.
                gs.NetworkInterface = this.NetworkInterface;
                gs.MessageName = this.MessageName;
                gs.Description = this.Description;
                gs.GooseID = this.GooseID;
                gs.Dataset = this.Dataset;
                gs.AppID = this.AppID;
                gs.MACAddress = this.MACAddress;
                gs.VLANPriority = this.VLANPriority;
                gs.VLANID = this.VLANID;
                // The time fields are converted only here, after ValidateFields has parsed them
                // with decimal.TryParse and checked their ranges. Convert.ToDecimal therefore sees
                // strings already known to parse.
                gs.MaximumTime = Convert.ToDecimal(this.MaximumTime);
                gs.MinimumTime = Convert.ToDecimal(this.MinimumTime);
                gs.Encoding = this.Enconding;

                this.goosePublisher.SaveGoosePublisher(gs);

                // After saving, the selection is cleared and the list is reloaded from the model,
                // so the grid shows stored data and not the edited copy.
                this.SelectedGoosePublisher = null;
                this.SelectPanelEnabled = true;
                this.EditPanelVisible = false;
                this.GoosePublisherItemSource = this.goosePublisher.LoadGoosePublisher();

                this.RaiseEditEnded();
            }
        }

        /// <summary>
        /// Asks for confirmation. Only on Yes does it leave edit mode and reload the list, dropping
        /// the values typed into the panel.
        /// </summary>
        protected override void CancelClick()
        {
            // Select does not change, but it's neccessary to discard the changes made during edition.
            if (this.GetService<Services.IMessageBoxService>().ShowQuestionMessage(Properties.Resources.Cancel_Edition) == Services.MessageBoxResult.Yes)
            {
                this.SelectedGoosePublisher = null;
                this.SelectPanelEnabled = true;
                this.EditPanelVisible = false;
                this.GoosePublisherItemSource = this.goosePublisher.LoadGoosePublisher();

                this.RaiseEditEnded();
            }
        }

        /// <summary>
        /// Validates all the fields of the edit panel.
        /// </summary>
        /// <returns>true if all the fields are valid, otherwise false.</returns>
        private bool ValidateFields()
        {
            // MsgName cannot be null or empty.
            if (string.IsNullOrEmpty(this.MessageName))
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_MessageName");
                return false;
            }

            // GoID cannot be null or empty.
            if (string.IsNullOrEmpty(this.GooseID))
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_GooseId");
                return false;
            }

            // AppId cannot be out of this value range (0x0000 - 0x3FFF).
            if (!Utility.ValidateAppId(this.AppID) ||
                (Convert.ToInt32(this.AppID, 16) < 0 || Convert.ToInt32(this.AppID, 16) > 16383))
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_AppId");
                return false;
            }

            // Dataset needs to contain a valid dataset in the data set list.
            if (this.datasetItemSource.Where(o => o.DatasetName == this.Dataset).ToList().Count == 0)
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Dataset);
                return false;
            }

            // MAC Adress can not contain a invalid mac address (Use '-' to separte each value).
            if (!Utility.ValidateMACAddress(this.MACAddress))
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_MacAddress");
                return false;
            }

            // VLAN ID cannot be out of this value range (0x000 - 0xFFF).
            if (!Utility.ValidateVlanId(this.VLANID) ||
                Convert.ToInt32(this.VLANID, 16) > 4095)
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_VlanId");
                return false;
            }

            // Minimum Time cannot be out of this value range (1 - 60000).
            decimal minimumTime = new decimal();
            if (!decimal.TryParse(this.MinimumTime, out minimumTime) ||
                (minimumTime < 1m || minimumTime > 60000m))
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_MinTime");
                return false;
            }

            // Maximum Time cannot be out of this value range (4 - 60000).
            decimal maximumTime = new decimal();
            if (!decimal.TryParse(this.MaximumTime, out maximumTime) ||
                (maximumTime < 4m || maximumTime > 60000m))
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Parameter);
                this.RaiseSetFocusRequested("textbox_MaxTime");
                return false;
            }

            return true;
        }
    }
}
