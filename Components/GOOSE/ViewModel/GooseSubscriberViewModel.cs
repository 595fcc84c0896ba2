/*
 * Pairs the device's GOOSE subscriber inputs (the left list) with published GOOSE data items (a
 * tree of subnetworks, IEDs, control blocks and data objects built from the external reference).
 * Selecting an item on one side moves the selection on the other side through UpdateSelectedGoose
 * and UpdateSelectedGooseSubscriber, and the updateGoose flag keeps those two from calling each
 * other back. Add and Remove change associations only in memory and switch the view into editing.
 * OkClick writes the index suffixes into IntAddr, saves through the Goose model and reloads.
 * Loading an SCL file merges its IEDs into References.IED and asks the user before it overwrites
 * an IED whose publishing data changed.
 */
using Commands;
using Components.Base.ViewModel;
using Components.Dataset.Model;
using Components.GOOSE.Model;
using Components.GOOSE.Objects;
using Components.GOOSE.Properties;
using Components.GOOSE.Util;
using Components.IEC61850.Util;
using IEC61850.SCL;
using NLog;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using ExtRefObject = Components.GOOSE.Objects.ExtRefObject;
using MessageBoxResult = Services.MessageBoxResult;
using Utility = Components.GOOSE.Util.Utility;

namespace Components.GOOSE.ViewModel
{
    public class GooseSubscriberViewModel : ControlViewModelBase
    {
        #region Properties

        /// <summary>
        /// Device model name; "MU320" limits association to tree items whose BooleanIndex is 31 or
        /// lower.
        /// </summary>
        private string model;
        /// <summary>
        /// Localized label texts are read from the resources on every get, and no change
        /// notification is raised for them.
        /// </summary>
        public string DatasetLabel { get { return Components.LanguageResources.Properties.Resources.Dataset + ":"; } }
        public string AddSCLFileLabel { get { return Components.GOOSE.Properties.Resources.Add_SCL_File; } }
        public string RemoveSCLReferenceLabel { get { return Components.GOOSE.Properties.Resources.Remove_SCL_Reference; } }
        public string InputLabel { get { return Components.LanguageResources.Properties.Resources.Input; } }
        public string SCLImportedLabel { get { return Components.LanguageResources.Properties.Resources.SCL_Imported; } }
        public string GOOSEInputsLabel { get { return Components.LanguageResources.Properties.Resources.GOOSE_Inputs; } }

        private string dataset;

        private string controlBlockInfoMessage;

        private bool addSCLEnabled;
        private bool removeSCLEnabled;
        private bool okCancelEnabled;
        /// <summary>
        /// Cross-selection guard: while false, the selection setters do not sync the other side. It
        /// stays false during the constructor's LoadData and is cleared by each Update method while
        /// it assigns the opposite selection, so that assignment cannot recurse back.
        /// </summary>
        private bool updateGoose;
        /// <summary>
        /// When true, associating a boolean also links the quality ("q") sibling of its data
        /// object, and quality tree items can report association state.
        /// </summary>
        private bool hasQuality;
        /// <summary>
        /// Passed to the Goose model and the tree; when false, OkClick strips the subnetwork name
        /// from each saved IntAddr.
        /// </summary>
        private bool supportSubNetworkName;

        private ICommand addCommand;
        public ICommand AddCommand
        {
            // Created on first access and then reused; the command parameter is ignored.
            get { return addCommand ?? (addCommand = new RelayCommand(param => this.AddClick())); }
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get { return removeCommand ?? (removeCommand = new RelayCommand(param => this.RemoveClick())); }
        }

        /// <summary>
        /// Model facade built in the constructor; it loads the inputs and IEDs and persists
        /// subscriptions and LGOS references.
        /// </summary>
        private Goose goose;
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Components.GOOSE.ViewModel.GooseSubscriberViewModel");
        private GooseHierarchicalObjectViewModel selectedGoose;
        private GooseSubscriberObjectViewModel selectedGooseSubscriber;

        /// <summary>
        /// One entry per subscriber input; rebuilt wholesale by LoadData, which discards selection
        /// and expansion state.
        /// </summary>
        private ObservableCollection<GooseSubscriberObjectViewModel> gooseSubscriberItemSource;
        public ObservableCollection<GooseSubscriberObjectViewModel> GooseSubscriberItemSource
        {
            get { return gooseSubscriberItemSource; }
            set 
            { 
                gooseSubscriberItemSource = value;
                RaisePropertyChanged("GooseSubscriberItemSource");
            }
        }

        /// <summary>
        /// Holds at most one root node that wraps every subnetwork; empty when no subnetwork could
        /// be built.
        /// </summary>
        private ObservableCollection<GooseHierarchicalObjectViewModel> deviceItemSource;
        public ObservableCollection<GooseHierarchicalObjectViewModel> DeviceItemSource
        {
            get { return deviceItemSource; }
            set
            {
                deviceItemSource = value;
                RaisePropertyChanged("DeviceItemSource");
            }
        }

        public string Dataset
        {
            get { return dataset; }
            set
            {
                dataset = value;
                RaisePropertyChanged("Dataset");
            }
        }

        public bool AddSCLEnabled
        {
            get { return addSCLEnabled; }
            set 
            { 
                addSCLEnabled = value; 
                RaisePropertyChanged("AddSCLEnabled");
            }
        }

        public bool RemoveSCLEnabled
        {
            get { return removeSCLEnabled; }
            set
            {
                removeSCLEnabled = value;
                RaisePropertyChanged("RemoveSCLEnabled");
            }
        }

        public bool OkCancelEnabled
        {
            get { return okCancelEnabled; }
            set 
            { 
                okCancelEnabled = value;
                RaisePropertyChanged("OkCancelEnabled");
            }
        }

        public GooseSubscriberObjectViewModel SelectedGooseSubscriber
        {
            get { return selectedGooseSubscriber; }
            set
            {
                selectedGooseSubscriber = value;

                // Unless a sync is already running, the tree selection is moved to the data this
                // input is associated with. The two association properties are re-raised because
                // their values depend on both selections.
                if (updateGoose)
                    UpdateSelectedGoose();
                
                RaisePropertyChanged("SelectedGooseSubscriber");
                RaisePropertyChanged("IsAssociationEnabled");
                RaisePropertyChanged("IsAssociationDisabled");
            }
        }
        
        public GooseHierarchicalObjectViewModel SelectedGoose
        {
            get { return selectedGoose; }
            set
            {
                selectedGoose = value;

                // Unless a sync is already running, the input list selection is moved to the input
                // that holds this data.
                if (updateGoose)
                    UpdateSelectedGooseSubscriber();

                RaisePropertyChanged("SelectedGoose");
                RaisePropertyChanged("IsAssociationEnabled");
                RaisePropertyChanged("IsAssociationDisabled");
            }
        }

        /// <summary>
        /// Filled as a side effect of reading IsAssociationEnabled for a data-object node, and
        /// consumed by AddClick. AddClick therefore depends on that getter having been evaluated
        /// for the current selection.
        /// </summary>
        private List<GooseHierarchicalObjectViewModel> itemsToSubscribeFromDo;
        private Thickness gooseInputsMargin;
        private double treeview_GooseWidth;
        private double treeview_SpaceAfter;
        public Thickness GooseInputsMargin
        {
            get { return gooseInputsMargin; }
            set
            {
                gooseInputsMargin = value;
                RaisePropertyChanged("GooseInputsMargin");
            }
        }

        private ExternalReference activeExternalReference;

        public double Treeview_SpaceAfter
        {
            get { return treeview_SpaceAfter; }
            set
            {
                treeview_SpaceAfter = value;
                // Left inset of the GOOSE inputs header = tree width minus trailing space; e.g.
                // width 300 and space after 120 give Thickness(180, 0, 0, 5).
                var rightMargin = Treeview_GooseWidth - treeview_SpaceAfter;
                GooseInputsMargin = new Thickness(rightMargin, 0, 0, 5);
                
                RaisePropertyChanged("Treeview_SpaceAfter");
                RaisePropertyChanged("GooseInputsMargin");
            }
        }

        public double Treeview_GooseWidth
        {
            get { return treeview_GooseWidth; }
            set
            {
                treeview_GooseWidth = value;
                // Same derivation as Treeview_SpaceAfter, so changing either value recomputes the
                // margin from both.
                var rightMargin = treeview_GooseWidth - Treeview_SpaceAfter;
                GooseInputsMargin = new Thickness(rightMargin, 0, 0, 5);
                
                RaisePropertyChanged("Treeview_GooseWidth");
                RaisePropertyChanged("GooseInputsMargin");
            }
        }

        /// <summary>
        /// The getter has side effects: it clears and may set ControlBlockInfoMessage, and it
        /// refills itemsToSubscribeFromDo for parent nodes.
        /// </summary>
        public bool IsAssociationEnabled
        {
            get
            {
                ControlBlockInfoMessage = string.Empty;

                // Disabled when either side has no selection, the input row is a child row, an
                // MU320 item has an index above 31, or the input already holds both its boolean
                // and its quality link.
                if (SelectedGoose == null || SelectedGooseSubscriber == null || SelectedGooseSubscriber.IsChild
                    || (model == "MU320" && SelectedGoose.BooleanIndex > 31)
                    || (SelectedGooseSubscriber.IsQualityAssociated && SelectedGooseSubscriber.IsAssociated))
                    return false;

                //compare doName and doDescription + controBlock
                if (SelectedGooseSubscriber.IsAssociated
                       && SelectedGooseSubscriber.ExtRef.GooseControlBlockAddress == SelectedGoose.GooseControlBlock
                       && SelectedGooseSubscriber.DoNameDescription() == SelectedGoose.DoNameDescription())
                    return hasQuality ? selectedGoose.IsQuality : false;
                
                // Data whose description already matches the ExtRef of a different input is taken.
                // The message is shown only when the tree item itself is selected.
                var subscribedData = GetSubscribedData(SelectedGoose);
                if (subscribedData != null && subscribedData.Input != SelectedGooseSubscriber.Input)
                {
                    ControlBlockInfoMessage = SelectedGoose.IsSelected ? Resources.This_data_has_already_been_subscribed : String.Empty;
                    return false;
                }

                // For a data-object node, the button is enabled only when at least one boolean
                // child is still free and the selected input is empty.
                if (SelectedGoose.Children != null)
                {
                    //Other item belongs to the item's DO that has not been subscribed yet
                    itemsToSubscribeFromDo = SelectedGoose.Children.Where(o => o.IsBoolean && !o.IsAssociated 
                                                                        && GetSubscribedData(o) == null).ToList();

                    return itemsToSubscribeFromDo.Count > 0 && !SelectedGooseSubscriber.IsAssociated;
                }

                // A leaf reaching this point is enabled only if it is boolean. A quality leaf is
                // enabled only through the earlier branch, where the input is already bound to the
                // same control block and data object.
                return selectedGoose.IsBoolean;
            }
        }

        /// <summary>
        /// True when the selected pair already holds the link the selected data stands for
        /// (quality-to-quality or boolean-to-boolean). This is the state in which removal applies.
        /// </summary>
        public bool IsAssociationDisabled 
        {
            get 
            {
                if (SelectedGooseSubscriber != null && SelectedGoose != null
                    && ((hasQuality && selectedGoose.IsQuality && SelectedGooseSubscriber.IsQualityAssociated)
                        || (selectedGoose.IsBoolean && SelectedGooseSubscriber.IsAssociated)))
                    return true;

                return false;
            }
        }

        public string ControlBlockInfoMessage
        {
            get { return controlBlockInfoMessage; }
            set 
            { 
                controlBlockInfoMessage = value;
                RaisePropertyChanged("ControlBlockInfoMessage");
            }
        }

        #endregion Properties

        #region Method

        #region ViewModel Binding

        /// <summary>
        /// Returns the first input whose ExtRef yields the same description as the item. An item
        /// with no ExtRef gives an empty description, which never matches.
        /// </summary>
        private GooseSubscriberObjectViewModel GetSubscribedData(GooseHierarchicalObjectViewModel data)
        {
            string description = GetExtRefDescription(data);
            return GooseSubscriberItemSource.FirstOrDefault(o => description != String.Empty && GetExtRefDescription(o.ExtRef) == description);
        }

        private string GetExtRefDescription(ExtRefObject extRef)
        {
            var description = String.Empty;
            if (extRef != null)
            {
                // The outer Format builds the pattern "<control block address>/{0}{1}{2}.{3}.{4}",
                // and the inner one fills it. E.g. address "IED1LD0/LLN0.gcb01", empty prefix,
                // GGIO, 1, Ind1 and stVal give "IED1LD0/LLN0.gcb01/GGIO1.Ind1.stVal".
                description = String.Format(String.Format("{0}/{1}", extRef.GooseControlBlockAddress, "{0}{1}{2}.{3}.{4}"),
                                            extRef.Prefix, extRef.LNClass, extRef.LNInst, extRef.DOName, extRef.DAName);
            }

            return description;
        }

        /// <summary>
        /// The boolean ExtRef takes precedence; the quality ExtRef is used only when the item has
        /// no boolean one.
        /// </summary>
        private string GetExtRefDescription(GooseHierarchicalObjectViewModel item)
        {
            if (item.ExtRef != null)
                return GetExtRefDescription(item.ExtRef);
            if (item.ExtRefQuality != null)
                return GetExtRefDescription(item.ExtRefQuality);
            return string.Empty;
        }

        #endregion ViewModel Binding

        #region Load Components

        /// <summary>
        /// Data is loaded while updateGoose is still false, so setters raised during the load do
        /// not trigger cross-selection. Sync is enabled only afterwards, and the view starts
        /// outside editing.
        /// </summary>
        public GooseSubscriberViewModel(tLDevice bseDevice, tLDevice digDevice, ExternalReference externalReference, string model, bool hasQuality, bool supportSubNetworkName, bool supportFCD)
        {
            activeExternalReference = externalReference;
            this.model = model;
            this.hasQuality = hasQuality;
            this.supportSubNetworkName = supportSubNetworkName;
            goose = new Goose(bseDevice, digDevice, activeExternalReference, model, supportSubNetworkName, supportFCD);

            LoadData();
            updateGoose = true;
            OkCancelEnabled = false;
        }

        public SCLFileObject AddSCLFile()
        {
            // Returns null when the dialog is cancelled (empty path).
            var filePath = GetService<IMessageBoxService>().OpenFileDialog(".cid", "SCL Files (*.CID, *.ICD, *.IID, *.SCD)|*.CID; *.ICD; *.IID; *.SCD|CID Files|*.cid|ICD Files|*.ICD|IID Files|*.IID|SCD Files|*.SCD|All Files|*.*");
            if (!string.IsNullOrEmpty(filePath))
            {
                var sclFile = new SCLFileObject { FilePath = filePath, FileExists = true };
                var manager = new SCLManager();
                // The file is parsed here only as a check; a null document means it could not be
                // read, and nothing is returned.
                if (manager.Load(filePath) == null)
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(String.Format(Resources.Unable_to_load_the_SCL_file, filePath));
                    return null;
                }

                // Undefined datasets only produce an information message; the file object is still
                // returned.
                if (!ExternalReference.ValidateDataset(sclFile))
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(String.Format("{0} {1}",
                                                                                  Resources.There_are_some_Datasets_undefined, Components.LanguageResources.Properties.Resources.See_log_for_details));
                }

                return sclFile;
            }
            return null;
        }

        public void RemoveSCLFile()
        {
            // The IED name is taken from the node text starting two characters after the first
            // '-'; e.g. "W01 - IED1" gives "IED1". Text without '-' yields the substring from
            // index 1.
            var iedName = SelectedGoose.Text.Substring(SelectedGoose.Text.IndexOf('-') + 2);
            var messageBox = String.Format(Resources.Do_you_really_want_to_delete_the_selected_IED, iedName);
            // When inputs are subscribed to this IED, the question is prefixed with a warning that
            // those subscriptions will be dropped.
            if (IsLinked(iedName))
                messageBox = String.Format("{0} {1}\n{2}", Resources.There_are_GOOSE_Inputs_subscribed_to_the_selected_IED,
                                           Resources.All_subscribed_GOOSE_inputs_to_the_selected_IED_will_be_removed, messageBox);
            if (GetService<IMessageBoxService>().ShowQuestionMessage(messageBox) == MessageBoxResult.Yes)
            {
                // Order matters: the IED and its links are removed first, so the reload builds the
                // lists without it. The inputs still associated are then written back as LGOS
                // references.
                RemoveIedOnExternalReferences(iedName);
                RemoveSCLEnabled = false;
                LoadData();

                //delete from the CID the subscribed information of the IED that has been removed
                var list = new List<GooseSubscriberObject>();
                foreach (var item in GooseSubscriberItemSource)
                {
                    if (item.IsAssociated)
                        list.Add(item.Data);
                }
                goose.SaveLGOSRef(list);
            }
        }

        /// <summary>
        /// Rebuilds the input list from the Goose model and then the device tree. An SCL file and
        /// IED names are merged only when both are given.
        /// </summary>
        public void LoadData(SCLFileObject sclFile = null, List<string> iedNames = null)
        {
            GooseSubscriberItemSource = new ObservableCollection<GooseSubscriberObjectViewModel>(goose.LoadGooseSubscriber()
                                                                         .Select(t => new GooseSubscriberObjectViewModel(t, hasQuality)));

            // Called after the input list is rebuilt, because the tree node receives a snapshot of
            // that list.
            var subNetworks = LoadDevices(sclFile, iedNames);

            DeviceItemSource = new ObservableCollection<GooseHierarchicalObjectViewModel>();
            if (subNetworks.Count > 0)
            {
                DeviceItemSource.Add(new GooseHierarchicalObjectViewModel(subNetworks, GooseSubscriberItemSource.ToList(), model, supportSubNetworkName));
            }

            AddSCLEnabled = true;
        }
        
        /// <summary>
        /// Runs in two phases. First, IEDs named in iedNames are read from the SCL file and merged
        /// into the external reference. Then every referenced IED is grouped by the subnetworks its
        /// control blocks publish on. Any exception is logged and the method returns an empty list.
        /// </summary>
        private List<SubNetworkObject> LoadDevices(SCLFileObject sclFile = null, List<string> iedNames = null)
        {
            var manager = new SCLManager();
            var subNetworks = new List<SubNetworkObject>();
            XmlDocument doc = null;
            // Working copy of the referenced IEDs; it is written back only if it is non-empty.
            var references = activeExternalReference.References.IED.ToList();

            try
            {
                if (sclFile != null)
                {
                    doc = manager.Load(sclFile.FilePath);
                }

                if (doc != null && iedNames != null)
                {
                    var iedList = new List<IED.IED>();
                    foreach (var iedName in iedNames)
                    {
                        var gseCount = 0;
                        // The "scl" prefix is resolved through the manager's namespace manager. A
                        // name with no matching IED gives null here, so the next call throws, and
                        // the catch below returns an empty list.
                        var ieds = doc.SelectSingleNode(string.Format("//scl:{0}[@name='{1}']", "IED", iedName), manager.XMLManager);
                        // Each LN0 that contains GSEControl elements yields a partial IED.
                        // Partials with the same name have their datasets and control blocks
                        // concatenated, so the list holds one IED per name.
                        foreach (XmlNode lDevice in ieds.SelectNodes("descendant::scl:LN0", manager.XMLManager))
                        {
                            IED.IED newIed;
                            var gseControlList = lDevice.SelectNodes("descendant::scl:GSEControl", manager.XMLManager);
                            if (gseControlList.Count != 0)
                            {
                                gseCount += gseControlList.Count;
                                newIed = goose.LoadIED(doc, manager.XMLManager, lDevice, gseControlList);
                                if (newIed != null)
                                {
                                    if (iedList.Exists(o => o.name == newIed.name))
                                    {
                                        var existingIed = iedList.FirstOrDefault(o => o.name == newIed.name);
                                        existingIed.dataSetRef = existingIed.dataSetRef.Concat(newIed.dataSetRef).ToArray();
                                        existingIed.gseControl = existingIed.gseControl.Concat(newIed.gseControl).ToArray();
                                    }
                                    else
                                    {
                                        iedList.Add(newIed);
                                    }
                                }
                            }
                        }
                        // An IED without any control block in any LN0 is logged and left out of
                        // the merge.
                        if (gseCount == 0)
                            logger.Error(String.Format("There is no Control Block in the IED {0}.", iedName));
                    }
                    // Known IEDs go through UpdateIed, which may ask the user before overwriting;
                    // unknown ones are appended.
                    foreach (var ied in iedList)
                    {
                        if (references.Exists(o => o.name == ied.name))
                        {
                            var currentIed = references.FirstOrDefault(o => o.name == ied.name);
                            // If UpdateIed removes the IED from References.IED, the assignment
                            // below restores it from this list with the data UpdateIed wrote into
                            // currentIed.
                            UpdateIed(currentIed, ied);
                        }
                        else
                        {
                            references.Add(ied);
                        }
                    }
                }

                if (references.Count > 0)
                {
                    activeExternalReference.References.IED = references.ToArray();
                }

                var gooseMessageList = new List<IEDObject>();
                foreach (var ied in activeExternalReference.References.IED.ToList())
                {
                    // Built once per IED and shared by every subnetwork entry created for it.
                    var iedObject = goose.CreateGOOSEMessage(ied);
                    gooseMessageList.Add(iedObject);

                    var subnetworkList = new List<SubNetworkObject>();
                    // A control block with subnetwork entries produces one subnetwork object per
                    // entry. Without them, a "W01" entry is built from the dataset entry whose
                    // GSEControlName equals srcCBName, and the control block is skipped if no such
                    // entry exists.
                    foreach (var gse in ied.gseControl)
                    {
                        if (gse.subNetwork != null)
                        {
                            subnetworkList.AddRange(from subNetwork in gse.subNetwork
                                                    select new SubNetworkObject { Name = subNetwork.name,
                                                                                AppID = subNetwork.GSEAPPID,
                                                                                MACAddress = subNetwork.GSEMACAddress,
                                                                                VlanID = subNetwork.GSEVLANID,
                                                                                VlanPriority = subNetwork.GSEVLANPRIORITY,
                                                                                IEDs = new List<IEDObject> { iedObject } });
                        }
                        else
                        {
                            var item = iedObject.DatasetList.FirstOrDefault(o => o.GSEControlName == gse.srcCBName);

                            if (item != null)
                            {
                                subnetworkList.Add(new SubNetworkObject
                                {
                                    Name = "W01",
                                    AppID = item.AppID,
                                    MACAddress = item.MACAddress,
                                    VlanID = item.VlanID,
                                    VlanPriority = item.VlanPriority,
                                    IEDs = new List<IEDObject> { iedObject }
                                });
                            }
                        }   
                    }
                    // Entries are merged by subnetwork name. A new name is appended. Under a known
                    // name, an IED not yet listed is added. An IED already listed by name is added
                    // again only if none of its control blocks equals one already listed, so
                    // several control blocks of the same IED on one subnetwork leave a single
                    // entry.
                    foreach (var subNetwork in subnetworkList)
                    {
                        var newItem = subNetworks.FirstOrDefault(o => o.Name == subNetwork.Name);
                        if (newItem == null)
                        {
                            subNetworks.Add(subNetwork);
                        }
                        else
                        {
                            var currentIED = newItem.IEDs.FirstOrDefault(o => subNetwork.IEDs.Any(q => q.IEDName == o.IEDName));
                            if (currentIED == null)
                            {
                                newItem.IEDs.AddRange(subNetwork.IEDs);
                            }
                            else
                            {
                                //Update IED's datasets
                                var newIedObj = subNetwork.IEDs.FirstOrDefault(o => o.IEDName == currentIED.IEDName);
                                if (currentIED.DatasetList.FirstOrDefault(o => newIedObj.DatasetList.Any(p => Goose.GetGooseControlBlock(currentIED, o) == Goose.GetGooseControlBlock(newIedObj, p))) == null)
                                    newItem.IEDs.Add(newIedObj);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading devices.", e);
                subNetworks = new List<SubNetworkObject>();
            }

            return subNetworks;
        }

        /// <summary>
        /// Compares the stored IED with the one just read from the SCL file and overwrites the
        /// stored dataset and control block arrays only after the user confirms. It first checks
        /// for added or removed entries, then checks the content of entries present on both sides.
        /// </summary>
        private void UpdateIed(IED.IED currentIed, IED.IED newIed)
        {
            // Datasets are matched by name and deviceRef; the "changed" list additionally requires
            // an equal lnNodeRef.
            var newDatasetList = newIed.dataSetRef.Where(o => currentIed.dataSetRef.All(p => p.name != o.name || p.deviceRef != o.deviceRef)).ToList();
            var oldDatasetList = currentIed.dataSetRef.Where(o => newIed.dataSetRef.All(p => p.name != o.name || p.deviceRef != o.deviceRef)).ToList();
            var changedDatasetList = currentIed.dataSetRef.Where(o => newIed.dataSetRef.Any(p => p.name == o.name && p.deviceRef == o.deviceRef && p.lnNodeRef == o.lnNodeRef)).ToList();

            // Control blocks are matched by srcCBName and srcLDInst; the "changed" list also
            // requires an equal srcLNClass and srcLNInst.
            var newGSEList = newIed.gseControl.Where(o => currentIed.gseControl.All(p => p.srcCBName != o.srcCBName || p.srcLDInst != o.srcLDInst)).ToList();
            var oldGSEList = currentIed.gseControl.Where(o => newIed.gseControl.All(p => p.srcCBName != o.srcCBName || p.srcLDInst != o.srcLDInst)).ToList();
            var changedGSEList = currentIed.gseControl.Where(o => newIed.gseControl.Any(p => p.srcCBName == o.srcCBName && p.srcLDInst == o.srcLDInst && p.srcLNClass == o.srcLNClass && p.srcLNInst == o.srcLNInst)).ToList();

            var changedDataset = newDatasetList.Count > 0 || oldDatasetList.Count > 0;
            var changedGSE = newGSEList.Count > 0 || oldGSEList.Count > 0;

            // Without added or removed datasets, FCDA content decides. A differing count (e.g. 3
            // against 4) or any stored FCDA whose GetFcdaData string is missing from the new
            // dataset marks a change, and the scan stops at the first one.
            if (!changedDataset)
            {
                foreach (var currentDataset in changedDatasetList)
                {
                    var newDataset = newIed.dataSetRef.FirstOrDefault(o => o.name == currentDataset.name && o.deviceRef == currentDataset.deviceRef);
                    if (newDataset != null)
                    {
                        var changedFcda = currentDataset.FCDA.Where(o => newDataset.FCDA.All(p => ExternalReference.GetFcdaData(p) != ExternalReference.GetFcdaData(o))).ToList();
                        changedDataset = currentDataset.FCDA.Count() != newDataset.FCDA.Count() || changedFcda.Count > 0;
                        if (changedDataset)
                            break;
                    }
                }
            }

            // Control block detail is examined only when nothing else has changed so far.
            if (!changedDataset && !changedGSE)
            {
                foreach (var currentGse in changedGSEList)
                {
                    var newGse = newIed.gseControl.FirstOrDefault(o => o.srcCBName == currentGse.srcCBName && o.srcLDInst == currentGse.srcLDInst);
                    if (newGse != null)
                    {
                        // A subnetwork list missing on just one side counts as a change; missing
                        // on both sides is treated as equal and the next control block is checked.
                        if (currentGse.subNetwork == null || newGse.subNetwork == null)
                        {
                            changedGSE = (currentGse.subNetwork == null) != (newGse.subNetwork == null);
                            if (changedGSE)
                                break;
                            continue;
                        }
                        // Same rule as for FCDAs: a differing count or any stored subnetwork whose
                        // GetSubNetworkData string is absent from the new list.
                        var changedSubNetwork = currentGse.subNetwork.Where(o => newGse.subNetwork.All(p => ExternalReference.GetSubNetworkData(p) != ExternalReference.GetSubNetworkData(o))).ToList();
                        changedGSE = currentGse.subNetwork.Count() != newGse.subNetwork.Count() || changedSubNetwork.Count > 0;
                        if (changedGSE)
                            break;
                    }
                }
            }

            if (changedDataset || changedGSE)
            {
                var isLinked = IsLinked(currentIed.name);
                var changeInformationMsg = String.Format(Resources.IED_GOOSE_publishing_information_has_been_changed, currentIed.name);
                var messageBox = String.Format("{0}\n{1}\n{2}", changeInformationMsg, Resources.If_you_overwrite_the_data_all_subscribed_GOOSE_inputs_to_this_IED_will_be_removed, Components.LanguageResources.Properties.Resources.Do_you_want_to_continue);

                var canUpdateExternRef = false;
                // If inputs are linked, declining leaves the IED untouched, and the else branch is
                // not reached. Accepting first drops every subscription to the IED.
                if (isLinked && GetService<IMessageBoxService>().ShowQuestionMessage(messageBox) == MessageBoxResult.Yes)
                {
                    RemoveIedOnExternalReferences(newIed.name);
                    canUpdateExternRef = true;
                }
                else if (!isLinked)
                {
                    // Without linked inputs, the user is only asked whether to update.
                    messageBox = String.Format("{0}\n{1}", changeInformationMsg, Resources.Do_you_want_to_update_it);
                    canUpdateExternRef = GetService<IMessageBoxService>().ShowQuestionMessage(messageBox) == MessageBoxResult.Yes;
                }
                if (canUpdateExternRef)
                {
                    // The new arrays replace the old ones on the same object, which LoadDevices
                    // keeps in its reference list.
                    currentIed.dataSetRef = newIed.dataSetRef;
                    currentIed.gseControl = newIed.gseControl;
                }
            }
        }

        /// <summary>
        /// Drops the IED from the external reference, clears the ExtRef of inputs bound to it,
        /// removes its ExtRefs from the model, and clears the tree selection, which runs the
        /// input-side sync with a null item.
        /// </summary>
        private void RemoveIedOnExternalReferences(string iedName)
        {
            activeExternalReference.References.IED = activeExternalReference.References.IED.ToList().Where(o => o.name != iedName).ToArray();
            RemoveAssociation(iedName);
            goose.RemoveExtRef(iedName);
            SelectedGoose = null;
        }

        #endregion Load Components

        #region IViewModel Members

        /// <summary>
        /// For every associated input, the IntAddr is rewritten before saving. The subnetwork name
        /// is removed when unsupported, and ";&lt;Index&gt;" is appended.
        /// </summary>
        protected override void OkClick()
        {
            var list = new List<GooseSubscriberObject>();

            foreach (var dsGooseSubscriber in GooseSubscriberItemSource)
            {
                if (dsGooseSubscriber.IsAssociated)
                {
                    if (!supportSubNetworkName)
                    {
                        dsGooseSubscriber.ExtRef.IntAddr = Utility.RemoveSubNetworkNameFromIntAddr(dsGooseSubscriber.ExtRef.IntAddr,
                                                                                                   dsGooseSubscriber.ExtRef.SubNetworkName);
                    }
                    dsGooseSubscriber.ExtRef.IntAddr += ";" + dsGooseSubscriber.Index;

                    if (dsGooseSubscriber.IsQualityAssociated)
                    {
                        // A quality IntAddr must contain ':', or the input is logged and skipped,
                        // which also skips its save and its collapse. A quality IntAddr carrying
                        // an earlier ";n" suffix is cloned and reset to "a:b" first; e.g. "a:b;3"
                        // with Index 5 becomes "a:b;5".
                        var value = dsGooseSubscriber.ExtRefQuality.IntAddr.Split(':');
                        if (value.Length < 2)
                        {
                            logger.Info(String.Format("IntAddr format is not valid [{0}]. This item was not saved in the CID file.", dsGooseSubscriber.ExtRefQuality.IntAddr));
                            continue;
                        }
                        var subValue = value[1].Split(';');
                        if (subValue.Length == 2)
                        {
                            dsGooseSubscriber.ExtRefQuality = (ExtRefObject)dsGooseSubscriber.ExtRefQuality.Clone();
                            dsGooseSubscriber.ExtRefQuality.IntAddr = String.Format("{0}:{1}", value[0], subValue[0]);
                        }
                        dsGooseSubscriber.ExtRefQuality.IntAddr += ";" + dsGooseSubscriber.Index;
                    }
                    list.Add(dsGooseSubscriber.Data);
                }
                dsGooseSubscriber.IsExpanded = false;
            }
            // LGOS references are written only when saving the subscriptions succeeded.
            if (goose.SaveGooseSubscriber(list))
                goose.SaveLGOSRef(list);

            // Leaves editing and reloads from the saved model, so the in-memory lists match what
            // was written.
            AddSCLEnabled = true;
            OkCancelEnabled = false;
            LoadData();
            
            RaiseEditEnded();
            RaiseUpdateStatus(String.Empty);
            RaiseDataUpdated(true);
        }

        protected override void CancelClick()
        {
            // After confirmation, reloading discards every unsaved association made since editing
            // began.
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Components.Base.Properties.Resources.Cancel_Edition) == MessageBoxResult.Yes)
            {
                AddSCLEnabled = true;
                OkCancelEnabled = false;
                LoadData();

                RaiseEditEnded();
            }
        }

        #endregion IViewModel Members

        #region Commands

        /// <summary>
        /// The selected tree item decides the action. A boolean leaf is associated directly. A
        /// quality leaf links only the quality side. A data-object node associates each free
        /// boolean child found by IsAssociationEnabled with successive free inputs.
        /// </summary>
        private void AddClick()
        {
            if (SelectedGoose.IsBoolean)
            {
                Associate();
            }
            else if (SelectedGoose.IsQuality)
            {
                SelectedGooseSubscriber.ExtRefQuality = SelectedGoose.ExtRefQuality;
                SelectedGoose.AssociatedQualityIndex = SelectedGooseSubscriber.IndexQuality;
            }
            else if (SelectedGoose.Children != null)
            {
                var subscribedFromDo = new List<GooseHierarchicalObjectViewModel>();
                foreach (var item in itemsToSubscribeFromDo)
                {
                    // Assigning SelectedGoose runs the input-side sync, because updateGoose is
                    // true here.
                    SelectedGoose = item;
                    
                    //Associate the other items that belongs the DO with the selected item
                    Associate();
                    subscribedFromDo.Add(item);

                    if (itemsToSubscribeFromDo.Count != subscribedFromDo.Count)
                    {
                        // The next target is the first input, in list order, that is still
                        // unassociated.
                        SelectedGooseSubscriber = GooseSubscriberItemSource.FirstOrDefault(o => !o.IsAssociated);
                        if (SelectedGooseSubscriber == null)
                        {
                            // When inputs run out, the data left over is logged as "<DO
                            // description>.<text>" for each remaining child, and the loop stops.
                            var dosNoSubscribed = itemsToSubscribeFromDo.Except(subscribedFromDo).ToList().Select(o => o.DoNameDescription() + "." + o.Text).ToList();
                            logger.Info(String.Format("The following data of the Control Block '{0}' were not subscribed: [{1}].", item.GooseControlBlock, String.Join(";", dosNoSubscribed)));
                            var messageBox = String.Format("{0}\n{1}", Resources.There_are_not_enough_goose_inputs_to_subscribe_all_data, Components.LanguageResources.Properties.Resources.See_log_for_details);
                               
                            GetService<IMessageBoxService>().ShowInfoMessage(messageBox);
                            break;
                        }
                        SelectedGooseSubscriber.IsSelected = true;
                    }
                }
            }

            if (SelectedGooseSubscriber != null)
                SelectedGooseSubscriber.IsExpanded = true;

            // Any association change enters editing: SCL import is locked and OK/Cancel are
            // enabled until one of them is clicked.
            AddSCLEnabled = false;   
            OkCancelEnabled = true;
            RaiseEditStarted();
            RaisePropertyChanged("IsAssociationEnabled");
            RaisePropertyChanged("IsAssociationDisabled");
        }

        /// <summary>
        /// Copies the data's ExtRef to the input and records the input index on the tree item. With
        /// quality support, the sibling whose text is "q" or "&lt;DO description&gt;.q" is also
        /// linked to the input's quality index. The selected item must have a parent.
        /// </summary>
        private void Associate()
        {
            SelectedGooseSubscriber.ExtRef = SelectedGoose.ExtRef;
            SelectedGoose.AssociatedIndex = SelectedGooseSubscriber.Index;

            if (!hasQuality)
                return;

            //Quality
            var doQItemText = String.Format("{0}.{1}", SelectedGoose.DoNameDescription(), "q");
            foreach (var item in SelectedGoose.Parent.Children)
            {
                if (item.Text == "q" || item.Text == doQItemText)
                {
                    SelectedGooseSubscriber.ExtRefQuality = item.ExtRefQuality;
                    item.AssociatedQualityIndex = SelectedGooseSubscriber.IndexQuality;
                }
            }
        }

        private void RemoveClick()
        {
            // When a quality row is selected, only the quality link is removed; otherwise both the
            // boolean and the quality links are cleared.
            if (!SelectedGooseSubscriber.IsQualitySelected)
            {
                //Remove associaction by boolean
                RemoveAssociation(SelectedGoose);
                SelectedGooseSubscriber.ExtRef = null;
            }

            //Remove associaction by quality
            RemoveAssociation(SelectedGoose, false);
            SelectedGooseSubscriber.ExtRefQuality = null;

            AddSCLEnabled = false;
            OkCancelEnabled = true;
            RaiseEditStarted();
            RaisePropertyChanged("IsAssociationEnabled");
            RaisePropertyChanged("IsAssociationDisabled");
        }

        /// <summary>
        /// Depth-first search for the tree item bound to an input index on the given subnetwork,
        /// expanding every node on the path to the match. In quality mode, a "q" node that does not
        /// match directly is resolved by finding the boolean sibling with that index and returning
        /// the "q" sibling instead.
        /// </summary>
        protected GooseHierarchicalObjectViewModel FindTreeNode(List<GooseHierarchicalObjectViewModel> lst, int associatedIndex, bool isQuality = false, string subNetworkName = "")
        {
            GooseHierarchicalObjectViewModel item = null;
            foreach (var data in lst)
            {
                if (isQuality)
                {
                    if (data.AssociatedQualityIndex == associatedIndex && data.ExtRefQuality.SubNetworkName == subNetworkName)
                        item = data;
                    else if (data.Text == "q" && data.Parent != null && data.Parent.Children != null)
                    {
                        item = FindTreeNode(data.Parent.Children, associatedIndex, false, subNetworkName);
                        if (item != null && item.Parent != null && item.Parent.Children != null)
                            item = item.Parent.Children.FirstOrDefault(o => o.Text == "q");
                    }
                    else if (data.Children != null)
                        item = FindTreeNode(data.Children, associatedIndex, true, subNetworkName);
                }
                else
                {
                    // In boolean mode, the match requires an equal AssociatedIndex and an equal
                    // ExtRef subnetwork name.
                    if (data.AssociatedIndex == associatedIndex && data.ExtRef.SubNetworkName == subNetworkName)
                        item = data;
                    else if (data.Children != null)
                        item = FindTreeNode(data.Children, associatedIndex, false, subNetworkName);
                }

                // The first match wins, and each level expands the node it descended through, so
                // the whole path ends up open.
                if (item != null)
                {
                    data.IsExpanded = true;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Moves the tree selection to the data bound to the selected input, searching by quality
        /// index when a quality row is selected. When the input is unbound, only an associated tree
        /// selection is deselected. The dataset caption is refreshed whenever a tree item is
        /// selected.
        /// </summary>
        public void UpdateSelectedGoose()
        {
            updateGoose = false;
            if (DeviceItemSource != null && DeviceItemSource.Count > 0 && SelectedGooseSubscriber != null && SelectedGooseSubscriber.IsAssociated)
            {
                //Collapse item for a new search
                foreach (var item in DeviceItemSource[0].Children)
                    item.IsExpanded = false;

                if (SelectedGooseSubscriber.IsQualitySelected)
                {
                    if (SelectedGooseSubscriber.IsQualityAssociated)
                    {
                        var subNetworkLists = DeviceItemSource.ToList();
                        var item = FindTreeNode(subNetworkLists, SelectedGooseSubscriber.IndexQuality, true, SelectedGooseSubscriber.ExtRefQuality.SubNetworkName);
                        if (item != null)
                        {
                            SelectedGoose = item;
                            SelectedGoose.IsSelected = true;
                        }
                    }
                }
                else
                {
                    var subNetworkLists = DeviceItemSource.ToList();
                    var item = FindTreeNode(subNetworkLists, SelectedGooseSubscriber.Index, false, selectedGooseSubscriber.ExtRef.SubNetworkName);
                    if (item != null)
                    {
                        SelectedGoose = item;
                        SelectedGoose.IsSelected = true;
                    }
                }
            }
            else if (SelectedGoose != null && SelectedGoose.IsAssociated)
            {
                SelectedGoose.IsSelected = false;
            }
            if (SelectedGoose != null)
                Dataset = SelectedGoose.GooseDataset;
                
            updateGoose = true;
        }

        /// <summary>
        /// Moves the input selection to match the selected tree item. The target index comes from
        /// the item's own association, or from its single associated child. For an item with only a
        /// quality link, the input is chosen by control block and data object.
        /// </summary>
        public void UpdateSelectedGooseSubscriber()
        {
            updateGoose = false;
            if (SelectedGoose != null)
            {
                foreach (var item in GooseSubscriberItemSource)
                {
                    item.IsExpanded = false;
                }
                Dataset = SelectedGoose.GooseDataset;

                var searchDataBySelectedIndex = false;
                var index = -1;

                if (SelectedGoose.IsAssociated)
                {
                    searchDataBySelectedIndex = true;
                    index = SelectedGoose.AssociatedIndex.Value;
                }
                else if (SelectedGoose.IsQualityAssociated)
                {
                    // The input is looked up by control block address and data object description,
                    // because a quality-only link has no boolean index to search by.
                    SelectedGooseSubscriber = GooseSubscriberItemSource.FirstOrDefault(o => o.ExtRef != null && o.ExtRef.GooseControlBlockAddress == SelectedGoose.GooseControlBlock
                                                                                                 && o.DoNameDescription() == SelectedGoose.DoNameDescription());
                    if (selectedGooseSubscriber != null)
                        SelectedGooseSubscriber.IsSelected = true;
                }
                else if (SelectedGoose.Children != null && SelectedGoose.Children.Count == 1 && SelectedGoose.Children[0].IsAssociated)
                {
                    searchDataBySelectedIndex = true;
                    index = SelectedGoose.Children[0].AssociatedIndex.Value;
                }

                if (SelectedGooseSubscriber != null && SelectedGooseSubscriber.IsAssociated)
                {
                    // True when any descendant of the selected node carries an ExtRef with the
                    // input's control block address.
                    var contains = SelectedGoose.Children != null && ExistsControlBlock(SelectedGoose.Children, SelectedGooseSubscriber.ExtRef.GooseControlBlockAddress);
                    // For plain boolean links, the current input is deselected unless its control
                    // block appears under the selected node.
                    if (!SelectedGooseSubscriber.IsQualityAssociated && !SelectedGoose.IsQuality)
                    {
                        if (!contains)
                        {
                            SelectedGooseSubscriber.IsSelected = false;
                            SelectedGooseSubscriber = null;
                        }
                    }
                    else
                    {
                        // The three flags after the first are true when the DO or DA names differ.
                        // The input stays selected only for the same control block, same names and
                        // an existing quality link.
                        var sameControlBlockContains = SelectedGoose.GooseControlBlock == SelectedGooseSubscriber.ExtRef.GooseControlBlockAddress;
                        var sameNodeContains = SelectedGoose.ExtRef != null && SelectedGoose.ExtRef.DOName != SelectedGooseSubscriber.Data.ExtRef.DOName;
                        var sameDABooleanContains = SelectedGoose.ExtRef != null && SelectedGoose.ExtRef.DAName != SelectedGooseSubscriber.Data.ExtRef.DAName;
                        var sameNodeQualityContains = SelectedGoose.ExtRefQuality != null && SelectedGoose.ExtRefQuality.DOName != SelectedGooseSubscriber.Data.ExtRef.DOName;
                        if (!sameControlBlockContains || (sameControlBlockContains && (sameNodeContains || sameDABooleanContains || sameNodeQualityContains || !SelectedGooseSubscriber.IsQualityAssociated)))
                        {
                            SelectedGooseSubscriber.IsSelected = false;
                            SelectedGooseSubscriber = null;
                        }
                    }
                }

                if (searchDataBySelectedIndex)
                {
                    // An input with this index must exist in the list, since First is used.
                    SelectedGooseSubscriber = GooseSubscriberItemSource.First(o => o.Index == index);
                    SelectedGooseSubscriber.IsSelected = true;
                }

            }
            if (SelectedGooseSubscriber != null)
                SelectedGooseSubscriber.IsExpanded = true;
            updateGoose = true;
        }

        /// <summary>
        /// Depth-first: an item with an ExtRef decides by its address, an item without one recurses
        /// into its children, and the search stops at the first hit. An empty list gives false.
        /// </summary>
        private bool ExistsControlBlock(List<GooseHierarchicalObjectViewModel> lst, string gooseControlBlockAddress)
        {
            var contains = false;
            foreach (var item in lst)
            {
                if (item.ExtRef != null)
                {
                    contains = item.ExtRef.GooseControlBlockAddress == gooseControlBlockAddress;
                }
                else if (item.Children != null)
                {
                    contains = ExistsControlBlock(item.Children, gooseControlBlockAddress);
                }
                if (contains)
                    break;
            }
            return contains;
        }

        /// <summary>
        /// In boolean mode, clears the item's index. If the item also had a quality link, it clears
        /// the sibling whose ExtRef equals the selected input's and returns. In quality mode,
        /// clears the quality index on the item and on the sibling whose ExtRefQuality equals the
        /// selected input's. Both modes read selectedGooseSubscriber.
        /// </summary>
        private void RemoveAssociation(GooseHierarchicalObjectViewModel item, bool isBoolean = true)
        {
            if (item == null)
                return;

            if (isBoolean)
            {
                item.AssociatedIndex = null;
                if (item.IsQualityAssociated && item.Parent != null)
                {
                    //Remove association by Boolean and the association by Quality
                    var qItem = item.Parent.Children.FirstOrDefault(o => o.ExtRef == selectedGooseSubscriber.ExtRef);
                    if (qItem != null)
                    {
                        qItem.AssociatedIndex = null;
                        return;
                    }
                }
            }
            else
            {
                item.AssociatedQualityIndex = null;
                if (item.Parent != null)
                {
                    //Remove association by Quality when it is association doen by Boolean
                    var bItem = item.Parent.Children.FirstOrDefault(o => o.ExtRefQuality == selectedGooseSubscriber.ExtRefQuality);
                    if (bItem != null)
                    {
                        bItem.AssociatedQualityIndex = null;
                    }
                }

            }
        }

        /// <summary>
        /// Clears the boolean or the quality index on every node of the given subtrees.
        /// </summary>
        private void RemoveAssociation(List<GooseHierarchicalObjectViewModel> lst, bool isBoolean = true)
        {
            foreach (var item in lst)
            {
                if (isBoolean)
                    item.AssociatedIndex = null;
                else
                    item.AssociatedQualityIndex = null;

                if (item.Children != null)
                    RemoveAssociation(item.Children, isBoolean);
            }
        }

        private void RemoveAssociation(string iedName)
        {
            // The matching inputs are collected first, so clearing their ExtRef cannot change the
            // set being iterated.
            foreach (var item in GooseSubscriberItemSource.Where(item => item.IsAssociated && item.ExtRef.IEDName == iedName).ToList())
            {
                item.ExtRef = null;
            }
        }

        /// <summary>
        /// True as soon as any associated input has an ExtRef naming this IED; an empty list gives
        /// false.
        /// </summary>
        private bool IsLinked(string iedName)
        {
            foreach (var item in GooseSubscriberItemSource)
            {
                if (item.IsAssociated && item.ExtRef != null && item.ExtRef.IEDName == iedName)
                    return true;
            }

            return false;
        }

        #endregion Commands
        #endregion Method
    }
}
