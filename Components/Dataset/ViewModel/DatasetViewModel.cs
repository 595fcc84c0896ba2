/*
 * Runs a dataset editor for one logical device. Saved datasets are listed through
 * DatasetModel.LoadDatasets. New and Edit load every FCDA candidate into fcdaFullItemSource, and
 * ApplyFilters derives the visible FCDAItemSource from it by functional constraint and a wildcard
 * text filter. AddFCDAClick and RemoveFCDAClick move items into SelectedFCDAItemSource under
 * attribute-count limits, and OkClick validates and writes through DatasetModel. The Filter and
 * FunctionalConstraint setters read fcdaFullItemSource, so a load must come before either is set,
 * which is why NewDataset and EditDataset load first.
 */
using Commands;
using Components.Base.ViewModel;
using Components.Dataset.Model;
using Components.Dataset.Properties;
using IEC61850.SCL;
using NLog;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Components.Dataset.ViewModel
{
    public class DatasetViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Named after the declaring class's full name, found by reflection on the running static
        /// initializer.
        /// </summary>
        private static Logger logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName);
        private ICommand newDatasetCommand;
        private ICommand editDatasetCommand;
        private ICommand deleteDatasetCommand;

        private List<DatasetObject> datasetItemSource;
        private List<FCDAObjectViewModel> fcdaItemSource;
        /// <summary>
        /// Unfiltered candidate list built on New or Edit. ApplyFilters narrows it for display, and
        /// EditDataset looks up attribute counts in it by Text.
        /// </summary>
        private List<FCDAObjectViewModel> fcdaFullItemSource;
        /// <summary>
        /// Observable so that adds, inserts, moves and removals reach the view; its order is the
        /// FCDA order handed to SaveDataset in OkClick.
        /// </summary>
        private ObservableCollection<FCDAObjectViewModel> selectedFCDAItemSource;
        private string filter;
        private string datasetName;
        private string datasetDesc;
        private string functionalConstraint;
        /// <summary>
        /// The default dataset gets special handling: edits to it are disabled, stVal and q counts
        /// are capped, and quality entries can be ordered. Those checks compare names
        /// case-insensitively, while DeleteEnabled compares them exactly.
        /// </summary>
        private string defaultDatasetName;
        private bool loadLN0;
        private bool allowOrderedQualityOnFastGoose;
        /// <summary>
        /// Upper bound on the summed NumberOfDataBasicAttributes of the selected FCDAs, checked as
        /// a whole batch in AddFCDAClick.
        /// </summary>
        private int allowedDatasetMaxAttributes;
        private int allowedDatasetMaxNumber;
        private int allowedDatasetMaxBinaryAttributes;
        private int allowedDatasetMaxQualityAttributes;
        private int maxLengthDatasetName;
        private DatasetObject selectedDataset;

        private DatasetModel datasetModel;
        private OpenSCL.Object activeConfiguration;
        private tLDevice device;
        private bool selectDatasetPanelEnabled;
        private bool editDatasetPanelEnabled;
        /// <summary>
        /// Nullable: CancelClick sets it to null, while OkClick and DeleteDataset set it to false.
        /// </summary>
        private bool? editDatasetPanelVisible;
        private bool onlyOneSelected;

        #region Strings

        public string SavedDatasetsLabel { get { return Resources.Saved_Datasets; } }
        public string FunctionalConstraintLabel { get { return Resources.Functional_Constraint; } }
        public string DatasetNameLabel { get { return Resources.Dataset_Name; } }
        public string FilterLabel { get { return Resources.Filter; } }
        public string EnabledElementsLabel { get { return Resources.Enabled_Elements; } }
        public string DescriptionLabel { get { return Resources.Description; } }
        public string AssociatedElementsLabel { get { return Resources.Associated_Elements; } }
        public string NewLabel { get { return LanguageResources.Properties.Resources.New; } }
        public string EditLabel { get { return LanguageResources.Properties.Resources.Edit; } }
        public string DeleteLabel { get { return LanguageResources.Properties.Resources.Delete; } }
        
        #endregion

        #region Commands

        public ICommand NewDatasetCommand
        {
            get
            {
                if (newDatasetCommand == null)
                {
                    // Created once on first read; the command parameter is ignored.
                    newDatasetCommand = new RelayCommand(param => NewDataset());
                }

                return newDatasetCommand;
            }
        }

        public ICommand EditDatasetCommand
        {
            get
            {
                if (editDatasetCommand == null)
                {
                    editDatasetCommand = new RelayCommand(param => EditDataset());
                }

                return editDatasetCommand;
            }
        }

        public ICommand DeleteDatasetCommand
        {
            get
            {
                if (deleteDatasetCommand == null)
                {
                    deleteDatasetCommand = new RelayCommand(param => DeleteDataset());
                }

                return deleteDatasetCommand;
            }
        }
        #endregion

        #region Itemsources

        public List<DatasetObject> DatasetItemSource
        {
            get { return this.datasetItemSource; }

            set
            {
                this.datasetItemSource = value;
                RaisePropertyChanged("DatasetItemSource");
            }
        }

        public List<FCDAObjectViewModel> FCDAItemSource
        {
            get { return this.fcdaItemSource; }

            set
            {
                this.fcdaItemSource = value;
                RaisePropertyChanged("FCDAItemSource");
            }
        }

        public ObservableCollection<FCDAObjectViewModel> SelectedFCDAItemSource
        {
            get { return this.selectedFCDAItemSource; }

            set
            {
                this.selectedFCDAItemSource = value;
                RaisePropertyChanged("SelectedFCDAItemSource");
            }
        }

        /// <summary>
        /// Rebuilt on each read from the tFCEnum member names; ApplyFilters compares these strings
        /// exactly against each FCDA's FC.
        /// </summary>
        public List<string> FunctionalConstraintsItemSource { get { return Enum.GetNames(typeof(tFCEnum)).Cast<string>().ToList(); } }

        public int DatasetListWidth
        {
            get
            {
                // A null device or any inst other than "CTRL" gives the wider 250; only "CTRL"
                // gives 200.
                if (device == null || device.inst != "CTRL")
                    return 250;

                return 200;
            }
        }

        public int DatasetFieldsWidth
        {
            get
            {
                if (device == null || device.inst != "CTRL")
                    return 300;

                return 240;
            }
        }
        
        #endregion

        #region Controls

        public bool SelectDatasetPanelEnabled
        {
            get
            {
                return this.selectDatasetPanelEnabled;
            }

            set
            {
                this.selectDatasetPanelEnabled = value;
                RaisePropertyChanged("SelectDatasetPanelEnabled");
            }
        }

        public bool EditDatasetPanelEnabled
        {
            get
            {
                return this.editDatasetPanelEnabled;
            }

            set
            {
                this.editDatasetPanelEnabled = value;
                RaisePropertyChanged("EditDatasetPanelEnabled");
            }
        }

        public bool? EditDatasetPanelVisible
        {
            get
            {
                return this.editDatasetPanelVisible;
            }

            set
            {
                this.editDatasetPanelVisible = value;
                RaisePropertyChanged("EditDatasetPanelVisible");
            }
        }

        public bool DeleteEnabled
        {
            get
            {
                // Derived value; the SelectedDataset setter raises its change notification,
                // because it has no field of its own.
                return (this.SelectedDataset != null && this.SelectedDataset.DatasetName != defaultDatasetName);
            }
        }

        public string AddFCDATooltip { get { return LanguageResources.Properties.Resources.Add; } }
        public string RemoveFCDATooltip { get { return LanguageResources.Properties.Resources.Remove; } }
        public string DatasetNameTooltip { get { return "a-z, A-Z, 0-9, _"; } }
        public string DatasetDescTooltip { get { return string.Format("{0}: < , >", LanguageResources.Properties.Resources.Except_Characters); } }
        
        #endregion

        #region Current Datasets and FCDAs

        public DatasetObject SelectedDataset
        {
            get { return this.selectedDataset; }

            set
            {
                this.selectedDataset = value;
                RaisePropertyChanged("SelectedDataset");
                // DeleteEnabled depends on the selection, so it is notified here too.
                RaisePropertyChanged("DeleteEnabled");
            }
        }

        public string Filter
        {
            get { return this.filter; }

            set
            {
                this.filter = value;
                // The visible list is refiltered before the Filter change is announced.
                ApplyFilters();
                RaisePropertyChanged("Filter");
            }
        }

        public string FunctionalConstraint
        {
            get { return this.functionalConstraint; }

            set
            {
                this.functionalConstraint = value;
                ApplyFilters();
                RaisePropertyChanged("FunctionalConstraint");
            }
        }

        public string DatasetName
        {
            get { return this.datasetName; }

            set
            {
                this.datasetName = value;
                RaisePropertyChanged("DatasetName");
            }
        }

        public string DatasetDesc
        {
            get { return this.datasetDesc; }

            set
            {
                this.datasetDesc = value;
                RaisePropertyChanged("DatasetDesc");
            }
        }

        public int MaxLengthDatasetName
        {
            get { return this.maxLengthDatasetName; }
        }

        public int AllowedDatasetMaxBinaryAttributes
        {
            get { return allowedDatasetMaxBinaryAttributes; }

            set
            {
                this.allowedDatasetMaxBinaryAttributes = value;
                RaisePropertyChanged("AllowedDatasetMaxBinaryAttributes");
            }
        }

        public int AllowedDatasetMaxQualityAttributes
        {
            get { return allowedDatasetMaxQualityAttributes; }

            set
            {
                this.allowedDatasetMaxQualityAttributes = value;
                RaisePropertyChanged("AllowedDatasetMaxQualityAttributes");
            }
        }

        public bool OnlyOneSelected
        {
            get { return onlyOneSelected; }

            set
            {
                this.onlyOneSelected = value;
                RaisePropertyChanged("OnlyOneSelected");
            }
        }

        #endregion

        /// <summary>
        /// Only the dataset list is loaded here; FCDA lists stay null until NewDataset or
        /// EditDataset runs.
        /// </summary>
        public DatasetViewModel(OpenSCL.Object activeConfiguration, tLDevice device, string defaultDatasetName, int allowedDatasetMaxAttributes, int allowedDatasetMaxNumber, int maxLengthDatasetName, bool allowOrderedQualityOnFastGoose, bool loadLN0)
        {
            this.activeConfiguration = activeConfiguration;
            this.device = device;
            this.defaultDatasetName = defaultDatasetName;
            this.allowedDatasetMaxAttributes = allowedDatasetMaxAttributes;
            this.allowedDatasetMaxNumber = allowedDatasetMaxNumber;
            this.maxLengthDatasetName = maxLengthDatasetName;
            this.allowOrderedQualityOnFastGoose = allowOrderedQualityOnFastGoose;
            this.loadLN0 = loadLN0;

            // The binary and quality caps start at 32 regardless of the constructor arguments;
            // only their setters change them.
            AllowedDatasetMaxBinaryAttributes = 32;
            AllowedDatasetMaxQualityAttributes = 32;

            // allowedDatasetMaxNumber is passed only to the model, which applies it in
            // ValidateNewDataset.
            this.datasetModel = new DatasetModel(device, allowedDatasetMaxNumber);
            DatasetItemSource = DatasetModel.LoadDatasets(device);

            this.SelectDatasetPanelEnabled = true;
            this.EditDatasetPanelEnabled = true;
        }

        private void NewDataset()
        {
            // The model decides whether another dataset fits. If not, an error is shown and
            // editing is ended without opening the panel.
            if (datasetModel.ValidateNewDataset())
            {
                // The same new list goes into both the full and the visible source; the
                // FunctionalConstraint and Filter assignments below then replace the visible one.
                this.fcdaFullItemSource = this.FCDAItemSource = new List<FCDAObjectViewModel>(FCDAModel.LoadFCDA(activeConfiguration, loadLN0).Select(item => new FCDAObjectViewModel(item))).ToList();
                this.SelectedFCDAItemSource = new ObservableCollection<FCDAObjectViewModel>();

                this.DatasetName = string.Empty;
                this.DatasetDesc = string.Empty;
                // A null selection makes OkClick take the new-dataset path, with an empty old
                // name.
                this.SelectedDataset = null;

                this.EditDatasetPanelVisible = true;
                this.EditDatasetPanelEnabled = true;
                this.SelectDatasetPanelEnabled = false;

                // Each setter runs ApplyFilters, so the visible list ends up holding only FCDAs
                // whose FC is "ST".
                this.FunctionalConstraint = tFCEnum.ST.ToString();
                this.Filter = string.Empty;

                RaiseEditStarted();
            }
            else
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Max_number_of_allowed_datasets_has_been_exceeded);
                RaiseEditEnded();
            }
        }

        /// <summary>
        /// Requires a non-null SelectedDataset, whose name and description seed the form.
        /// </summary>
        public void EditDataset()
        {
            this.fcdaFullItemSource = this.FCDAItemSource = new List<FCDAObjectViewModel>(FCDAModel.LoadFCDA(activeConfiguration, loadLN0).Select(item => new FCDAObjectViewModel(item))).ToList();

            this.EditDatasetPanelVisible = true;
            this.EditDatasetPanelEnabled = true;
            this.SelectDatasetPanelEnabled = false;

            this.FunctionalConstraint = tFCEnum.ST.ToString();
            this.Filter = string.Empty;

            this.DatasetName = this.SelectedDataset.DatasetName;
            this.DatasetDesc = this.SelectedDataset.DatasetDesc;

            // Default dataset can not be edited
            if (datasetName.ToLower() == defaultDatasetName.ToLower())
            {
                // The form becomes read-only, but a filter is still preset. For example,
                // "binin*ind*stVal" becomes the regex "binin.*ind.*stVal", which matches a Text
                // such as "BinIn1/Ind3.stVal" anywhere in the string, ignoring case.
                this.EditDatasetPanelEnabled = false;
                this.Filter = this.allowOrderedQualityOnFastGoose ? "binin*ind*(stVal|q)" : "binin*ind*stVal";
            }
            
            // Refreshes SelectedDataset.ListFCDA from the device's LN0 before it is copied into
            // the selected list below.
            this.UpdateFcdaList();
            
            // These are new view-model instances, distinct from those in fcdaFullItemSource, so
            // the loop below pairs them by Text.
            this.SelectedFCDAItemSource = new ObservableCollection<FCDAObjectViewModel>(this.SelectedDataset.ListFCDA.Select(item => new FCDAObjectViewModel(item)));

            // This is neccessary to get the correct number of attributes related to BasicDataAttributes
            foreach (FCDAObjectViewModel item in this.SelectedFCDAItemSource)
            {
                // Takes the first candidate with equal Text. With no match, the item keeps the
                // count it was created with.
                var fcda = this.fcdaFullItemSource.FirstOrDefault(o => o.Text == item.Text);
                if (fcda != null)
                {
                    item.Data.NumberOfDataBasicAttributes = fcda.Data.NumberOfDataBasicAttributes;
                }
            }

            RaiseEditStarted();
        }

        #region Private Functions

        /// <summary>
        /// Looks up the dataset in LN0 by exact name. With no match, ListFCDA is left as it was.
        /// </summary>
        private void UpdateFcdaList()
        {
            try
            {
                tDataSet dataset = ((tAnyLN)this.device.LN0).DataSet.FirstOrDefault(o => o.name == this.SelectedDataset.DatasetName);

                if (dataset != null)
                {
                    this.SelectedDataset.ListFCDA = dataset.FCDA.Select(o => FCDAModel.CreateFCDA(o)).ToList();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so EditDataset carries on with the
                // existing ListFCDA.
                logger.ErrorException(string.Format("Unable to update FCDA list of the Dataset '{0}': [{1}].", this.SelectedDataset.DatasetName, ex.Message), ex);
            }
        }

        private void DeleteDataset()
        {
            // References are checked in order: GOOSE publisher, report control, then sampled value
            // control. The first hit shows its message, and nothing is removed.
            if (datasetModel.IsThereDatasetInGoosePublisher(SelectedDataset.DatasetName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.This_data_set_is_being_used_in_some_GOOSE_Publisher_and_cannot_be_removed);
            }
            else if (datasetModel.IsThereDatasetInReportControl(SelectedDataset.DatasetName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.This_data_set_is_being_used_in_some_Report_Control_and_cannot_be_removed);
            }
            else if (datasetModel.IsThereDatasetInSampledValueControl(SelectedDataset.DatasetName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.This_data_set_is_being_used_in_some_PMU_and_cannot_be_removed);
            }
            else
            {
                // Removal happens only on an explicit Yes. On Yes the selection is cleared, the
                // panel is hidden and the list is reloaded from the device.
                MessageBoxResult result = GetService<IMessageBoxService>().ShowQuestionMessage(Resources.Delete_Dataset, false);
                if (result == MessageBoxResult.Yes)
                {
                    this.datasetModel.RemoveDataset(this.SelectedDataset);

                    this.SelectedDataset = null;
                    this.SelectDatasetPanelEnabled = true;
                    this.EditDatasetPanelVisible = false;
                    this.DatasetItemSource = DatasetModel.LoadDatasets(device);

                    RaiseEditEnded();
                    RaiseUpdateStatus(string.Empty);
                }
            }
        }

        #endregion

        #region Override base functions

        protected override void OkClick()
        {
            // A non-empty name and at least one FCDA are required before any model call is made.
            if (string.IsNullOrEmpty(DatasetName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("textbox_DatasetName");
                return;
            }

            if (SelectedFCDAItemSource.Count == 0)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Invalid_Parameter);
                return;
            }

            if (this.SelectedDataset != null)
            {
                // The current name is passed, presumably so that keeping a dataset's own name is
                // not rejected as a duplicate.
                if (!DatasetModel.ValidateNewDatasetName(this.device, this.DatasetName,this.SelectedDataset.DatasetName))
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Invalid_Parameter);
                    RaiseSetFocusRequested("textbox_DatasetName");
                    return;
                }
                // The old dataset is removed first, then the edited contents are saved with the
                // old name passed along. If this order were reversed, both entries could coexist
                // during the save.
                this.datasetModel.RemoveDataset(this.SelectedDataset);
                this.datasetModel.SaveDataset(new DatasetObject() { DatasetName = this.DatasetName, DatasetDesc = this.DatasetDesc, ListFCDA = this.SelectedFCDAItemSource.Select(t => t.Data).ToList() }, this.SelectedDataset.DatasetName);
            }
            else 
            {
                // An empty old name marks a brand-new dataset for both validation and SaveDataset.
                if (!DatasetModel.ValidateNewDatasetName(this.device, this.DatasetName, ""))
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Invalid_Parameter);
                    RaiseSetFocusRequested("textbox_DatasetName");
                    return;
                }
                this.datasetModel.SaveDataset(new DatasetObject() { DatasetName = this.DatasetName, DatasetDesc = this.DatasetDesc, ListFCDA = this.SelectedFCDAItemSource.Select(t => t.Data).ToList() }, "");
            }

            // After a successful save, the form goes back to list mode and the dataset list is
            // reloaded from the device.
            SelectedDataset = null;
            this.EditDatasetPanelVisible = false;
            this.SelectDatasetPanelEnabled = true;

            this.DatasetItemSource = DatasetModel.LoadDatasets(device);
            RaiseEditEnded();
            RaiseUpdateStatus(string.Empty);
        }

        protected override void CancelClick()
        {
            // Cancels only after confirmation. The FCDA lists are not cleared, and the next New or
            // Edit rebuilds them.
            MessageBoxResult result = GetService<IMessageBoxService>().ShowQuestionMessage(LanguageResources.Properties.Resources.Cancel_Edition, false);
            if (result == MessageBoxResult.Yes)
            {
                this.SelectedDataset = null;
                // Close current dataset edition
                this.EditDatasetPanelVisible = null;
                this.SelectDatasetPanelEnabled = true;
                RaiseEditEnded();
            }
        }

        #endregion

        #region Private functions

        public void AddFCDAClick(List<FCDAObjectViewModel> lstSelected)
        {
            // Each warning flag makes its message appear at most once per call, however many items
            // are rejected.
            bool maxBinaryAttributes = false, maxQualityAttributes = false;
            bool maxAttributesWarning = false, binaryQualityWarning = false;

            // Example of the batch check: with 30 attributes selected, 5 new and a limit of 32,
            // the total 35 exceeds 32, so the whole batch is rejected and nothing is added.
            int currentAttributes = this.SelectedFCDAItemSource.Sum(o => o.Data.NumberOfDataBasicAttributes);

            // Items already selected are dropped according to the view model's equality, so
            // re-adding them does not count twice.
            List<FCDAObjectViewModel> newItems = lstSelected.Except(this.SelectedFCDAItemSource).ToList();

            int newAttributes = newItems.Sum(o => o.Data.NumberOfDataBasicAttributes);
            if (currentAttributes + newAttributes > this.allowedDatasetMaxAttributes)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Max_number_of_allowed_attributes_has_been_exceeded);
                return;
            }

            foreach (FCDAObjectViewModel item in newItems)
            {
                // The caps apply only to the default dataset; elsewhere both flags stay false and
                // every new item passes.
                if (datasetName.ToLower() == defaultDatasetName.ToLower())
                {
                    // Counts are recomputed for each item, including items added earlier in this
                    // call. For example, with 32 stVal entries and a cap of 32, a further stVal
                    // item sets the flag and is skipped.
                    maxBinaryAttributes = this.SelectedFCDAItemSource.Where(o => o.Data.DAName == "stVal").Count() >= this.AllowedDatasetMaxBinaryAttributes && item.Data.DAName == "stVal";
                    maxQualityAttributes = this.SelectedFCDAItemSource.Where(o => o.Data.DAName == "q").Count() >= this.AllowedDatasetMaxQualityAttributes && item.Data.DAName == "q";
                }

                // An item is blocked only when it is the capped kind: an item whose own cap is
                // reached is skipped, while the other kind still passes.
                if ((!maxBinaryAttributes || item.Data.DAName == "q") && (!maxQualityAttributes || item.Data.DAName == "stVal"))
                {
                    // In the default dataset with ordered quality, non-stVal items go before the
                    // first stVal. For example, adding A.q to [A.stVal, B.stVal] inserts it at
                    // index 0, giving [A.q, A.stVal, B.stVal].
                    if (this.allowOrderedQualityOnFastGoose && datasetName.ToLower() == defaultDatasetName.ToLower() && item.Data.DAName != "stVal")
                    {
                        FCDAObjectViewModel stvalItem = this.SelectedFCDAItemSource.FirstOrDefault(o => o.Data.DAName == "stVal");
                        if (stvalItem == null)
                        {
                            this.SelectedFCDAItemSource.Add(item);
                        }
                        else
                        {
                            int position = this.SelectedFCDAItemSource.IndexOf(stvalItem);
                            this.SelectedFCDAItemSource.Insert(position, item);
                        }
                    }
                    else
                    {
                        this.SelectedFCDAItemSource.Add(item);
                    }
                }
                else if (datasetName.ToLower() == defaultDatasetName.ToLower())
                {
                    // A rejected item gets either the binary message or the quality message, never
                    // both.
                    if (maxBinaryAttributes)
                    {
                        if (!maxAttributesWarning)
                        {
                            GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Max_number_of_allowed_binary_attributes_has_been_exceeded);
                            maxAttributesWarning = true;
                        }
                    }
                    else if (maxQualityAttributes && !binaryQualityWarning)
                    {
                        GetService<IMessageBoxService>().ShowErrorMessage(LanguageResources.Properties.Resources.Max_number_of_allowed_quality_attributes_has_been_exceeded);
                        binaryQualityWarning = true;
                    }
                }

                // Raised once for each new item, including rejected ones.
                this.RaiseEditStarted();
            }
        }

        public void RemoveFCDAClick(List<FCDAObjectViewModel> lstSelected)
        {
            foreach (FCDAObjectViewModel item in lstSelected)
            {
                // Removing an item that is not in the collection leaves it unchanged.
                this.SelectedFCDAItemSource.Remove(item);
            }

            this.RaiseEditStarted();
        }

        private void ApplyFilters()
        {
            // The FC must equal the chosen constraint exactly, for example "ST".
            List<FCDAObjectViewModel> list = new List<FCDAObjectViewModel>(this.fcdaFullItemSource.Where(t => t.Data.FC == this.FunctionalConstraint)).ToList();

            if (string.IsNullOrEmpty(this.Filter))
            {
                this.FCDAItemSource = list;
                return;
            }

            // The filter is trimmed and each "*" becomes ".*"; all other characters are regex
            // syntax. The match ignores case and is unanchored, so any substring match passes.
            this.FCDAItemSource = new List<FCDAObjectViewModel>(list.Where(t => System.Text.RegularExpressions.Regex.IsMatch(t.Text, this.Filter.Trim().Replace("*", ".*"), System.Text.RegularExpressions.RegexOptions.IgnoreCase))).ToList();
        }

        public void MoveItemSelectedFCDAList(int oldIndex, int newIndex)
        {
            // ObservableCollection.Move throws ArgumentOutOfRangeException for indices outside the
            // list. The new order is what OkClick saves.
            this.SelectedFCDAItemSource.Move(oldIndex, newIndex);
            RaisePropertyChanged("SelectedFCDAItemSource");
        }

        #endregion
    }
}
