/*
 * Drives the editor for one logical device's report control blocks. The constructor wraps the
 * device and its report service settings in a ReportControlBlockModel and loads the dataset names
 * and saved blocks for the lists. The New and Edit commands fill a set of bindable properties,
 * with defaults or from SelectedReport, then open the edit panel and lock the selection panel.
 * OkClick validates those properties, turns the numeric text fields into a
 * ReportControlBlockObject, saves it through the model and reloads the list; CancelClick and
 * deletion end editing the same way. SelectedReport decides whether OK creates a new block or
 * replaces the selected one, and MaxInstances bounds the instance count the form accepts.
 */
using Commands;
using Components.Base.ViewModel;
using Components.ReportControlBlock.Model;
using Components.ReportControlBlock.Objects;
using Components.ReportControlBlock.Util;
using IEC61850.SCL;
using Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Properties = Components.ReportControlBlock.Properties;

namespace Components.ReportControlBlock.ViewModel
{
    public class ReportControlBlockViewModel : ControlViewModelBase
    {
        #region Atributes

        /// <summary>
        /// The view model's only link to the stored blocks: every load, validation of limits and
        /// names, save and removal goes through this model.
        /// </summary>
        private ReportControlBlockModel objReport;
        #endregion

        /// <summary>
        /// EditPanelVisible is not set here, so it stays null until New, Edit or a finished edit
        /// gives it a value.
        /// </summary>
        public ReportControlBlockViewModel(tLDevice device, tServiceConfReportControl confReportControl)
        {
            objReport = new ReportControlBlockModel(device, confReportControl);

            // Datasets are loaded before any New command runs, because NewReportControl refuses to
            // open the form when this list is null or empty.
            DatasetItemSource = objReport.LoadDatasets();
            ReportItemSource = objReport.LoadReport();
            SelectPanelEnabled = true;
            EditReportPanelEnabled = true;
        }

        #region Commands

        /// <summary>
        /// Created on first read of the matching public property and then reused, so a binding
        /// always gets the same command instance.
        /// </summary>
        private ICommand newReportCommand;
        private ICommand editReportCommand;
        private ICommand deleteReportCommand;
        #endregion

        #region Properties

        /// <summary>
        /// Read-only label texts for the view, each taken from the component's resource strings
        /// each time it is read.
        /// </summary>
        public string NewLabel { get => Properties.Resources.New; }
        public string EditLabel { get => Properties.Resources.Edit; }
        public string DeleteLabel { get => Properties.Resources.Delete; }
        public string MessageNameLabel { get => Properties.Resources.Message_Name; }
        public string DescriptionLabel { get => Properties.Resources.Description; }
        public string DatasetLabel { get => Properties.Resources.Dataset; }
        public string IntegrityPeriodLabel { get => Properties.Resources.Integrity_Period; }
        public string ReportIDLabel { get => Properties.Resources.Report_ID; }
        public string BufferedLabel { get => Properties.Resources.Buffered; }
        public string BufferTimeLabel { get => Properties.Resources.Buffer_Time; }
        public string NumInstancesLabel { get => Properties.Resources.Instance_Number; }
        public string IndexedLabel { get => Properties.Resources.Indexed; }
        public string DChgTriggerLabel { get => Properties.Resources.Data_Change; }
        public string QChgTriggerLabel { get => Properties.Resources.Quality_Change; }
        public string DUpdTriggerLabel { get => Properties.Resources.Data_Update; }
        public string IntegrityLabel { get => Properties.Resources.Integrity; }
        public string GiTriggerLabel { get => Properties.Resources.General_Interrogation; }
        public string SeqNumOptLabel { get => Properties.Resources.Sequence_Number; }
        public string ReportTimeStampOptLabel { get => Properties.Resources.Report_Timestamp; }
        public string DataSetNameOptLabel { get => Properties.Resources.Dataset_Name; }
        public string ReasonForInclusionOptLabel { get => Properties.Resources.Reason_For_Inclusion; }
        public string DataRefOptLabel { get => Properties.Resources.DataReference; }
        public string EntryIdOptLabel { get => Properties.Resources.Entry_ID; }
        public string ConfigRevOptLabel { get => Properties.Resources.Configuration_Revision; }
        public string BufferOverFlowOptLabel { get => Properties.Resources.Buffer_Overflow; }
        public string OptionalFieldsLabel { get => Properties.Resources.Optional_Fields; }
        public string TriggerOptionsLabel { get => Properties.Resources.Trigger_Options; }
        public string ReportTypeLabel { get => Properties.Resources.Report_Type; }        
        public string SavedReportControlBlocksLabel { get => Properties.Resources.Saved_Report_Control_Blocks; }

        /// <summary>
        /// Each of the three command properties wraps one handler in a RelayCommand that ignores
        /// the command parameter.
        /// </summary>
        public ICommand NewReportCommand
        {
            get
            {
                if (newReportCommand == null)
                    newReportCommand = new RelayCommand(param => NewReportControl());

                return newReportCommand;
            }
        }

        public ICommand EditReportCommand
        {
            get
            {
                if (editReportCommand == null)
                    editReportCommand = new RelayCommand(param => EditReport());

                return editReportCommand;
            }
        }

        public ICommand DeleteReportCommand
        {
            get
            {
                if (deleteReportCommand == null)
                    deleteReportCommand = new RelayCommand(param => DeleteReport());

                return deleteReportCommand;
            }
        }

        /// <summary>
        /// Replaced as a whole list after each save, delete or cancel; a change notification is
        /// raised only on reassignment, not when items inside the list change.
        /// </summary>
        private List<ReportControlBlockObject> reportItemSource;
        public List<ReportControlBlockObject> ReportItemSource
        {
            get
            {
                return reportItemSource;
            }
            set
            {
                reportItemSource = value;
                RaisePropertyChanged("ReportItemSource");
            }
        }

        /// <summary>
        /// Holds the dataset names a block may reference; ValidateFields accepts Dataset only when
        /// it exactly matches one of these entries.
        /// </summary>
        private List<string> datasetItemSource;
        public List<string> DatasetItemSource
        {
            get
            {
                return datasetItemSource;
            }
            set
            {
                datasetItemSource = value;
                RaisePropertyChanged("DatasetItemSource");
            }
        }

        /// <summary>
        /// Bound enable state of the edit panel; the constructor and NewReportControl set it to
        /// true, and no shown code sets it to false.
        /// </summary>
        private bool editReportPanelEnabled;
        public bool EditReportPanelEnabled
        {
            get { return editReportPanelEnabled; }
            set
            {
                editReportPanelEnabled = value;
                RaisePropertyChanged("EditReportPanelEnabled");
            }
        }

        /// <summary>
        /// False while a block is being created or edited, so the list cannot be used; it goes back
        /// to true after OK, confirmed cancel or delete.
        /// </summary>
        private bool selectPanelEnabled;
        public bool SelectPanelEnabled
        {
            get { return selectPanelEnabled; }
            set
            {
                selectPanelEnabled = value;
                RaisePropertyChanged("SelectPanelEnabled");
            }
        }
        /// <summary>
        /// Nullable flag that shows the edit panel: true while editing, false after OK, confirmed
        /// cancel or delete, and null until the first of these.
        /// </summary>
        private bool? editPanelVisible;
        public bool? EditPanelVisible
        {
            get { return editPanelVisible; }
            set
            {
                editPanelVisible = value;
                RaisePropertyChanged("EditPanelVisible");
            }
        }

        /// <summary>
        /// Computed from SelectedReport, so the SelectedReport setter raises its change
        /// notification as well.
        /// </summary>
        public bool DeleteEnabled { get => SelectedReport != null; }
        public int MaxLengthMessageName { get => Constants.MAX_LENGTH_MESSAGE_NAME; }
        public string NameIdTooltip { get => Base.ViewModel.Common.GetNameToolTip(); }
        public string DescriptionTooltip { get => String.Format("{0}: < , >", Base.Properties.Resources.Except_Characters); }
        /// <summary>
        /// Shows the allowed range from the constants, e.g. "1000 - 3600000" for the integrity
        /// period.
        /// </summary>
        public string IntegrityPeriodToolTip { get => string.Format("{0} - {1}", Constants.REPORT_CONTROL_MIN_INTEGRIT_PERIOD, Constants.REPORT_CONTROL_MAX_INTEGRIT_PERIOD); }

        public string BufferTimeTooltip { get => string.Format("{0} - {1}", Constants.REPORT_CONTROL_MIN_BUFFER_TIME , Constants.REPORT_CONTROL_MAX_BUFFER_TIME); }
        /// <summary>
        /// The upper bound is the current MaxInstances, e.g. "1 - 4" when four instances may be
        /// used.
        /// </summary>
        public string NumInstancesTooltip { get => string.Format("{0} - {1}", Constants.REPORT_CONTROL_MIN_INSTANCES , MaxInstances); }

        /// <summary>
        /// Upper limit on NumInstances for the open form, set by New and Edit; its setter refreshes
        /// NumInstancesTooltip because that text embeds this value.
        /// </summary>
        private uint MaxInstances
        {
            get => maxInstances;
            set
            {
                maxInstances = value;
                RaisePropertyChanged("NumInstancesTooltip");
            }
        }

        /// <summary>
        /// Kept as text so the field can hold any input; it is parsed only in ValidateFields and
        /// when OK builds the saved object.
        /// </summary>
        private string integrityPeriod;
        public string IntegrityPeriod
        {
            get { return integrityPeriod; }
            set
            {
                integrityPeriod = value;
                RaisePropertyChanged("IntegrityPeriod");
            }
        }

        /// <summary>
        /// When null, OK creates a new block; when set, OK replaces this block. Setting it also
        /// refreshes DeleteEnabled.
        /// </summary>
        private ReportControlBlockObject selectedReport;
        public ReportControlBlockObject SelectedReport
        {
            get { return selectedReport; }
            set
            {
                selectedReport = value;
                RaisePropertyChanged("SelectedReport");
                RaisePropertyChanged("DeleteEnabled");
            }
        }

        private string messageName;
        public string MessageName
        {
            get { return messageName; }
            set
            {
                messageName = value;
                RaisePropertyChanged("MessageName");
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        private string dataset;
        public string Dataset
        {
            get { return dataset; }
            set
            {
                dataset = value;
                RaisePropertyChanged("Dataset");
            }
        }

        private string reportId;
        public string ReportId
        {
            get { return reportId; }
            set
            {
                reportId = value;
                RaisePropertyChanged("ReportId");
            }
        }
        private bool isBuffered;
        public bool IsBuffered
        {
            get => isBuffered;
            set
            {
                isBuffered = value;
                RaisePropertyChanged("IsBuffered");
            }
        }
        /// <summary>
        /// Text like the other numeric fields; it is range-checked only while IsBuffered is true,
        /// so any text is accepted for an unbuffered block and then stored as 0 if it does not
        /// parse.
        /// </summary>
        private string bufferTime;
        public string BufferTime
        {
            get => bufferTime;
            set
            {
                bufferTime = value;
                RaisePropertyChanged("BufferTime");
            }
        }

        private bool isIndexed;
        public bool IsIndexed
        {
            get => isIndexed;
            set
            {
                isIndexed = value;
                RaisePropertyChanged("IsIndexed");
            }
        }
        /// <summary>
        /// Range-checked only while IsIndexed is true; when it cannot be parsed on save it falls
        /// back to REPORT_CONTROL_MIN_INSTANCES.
        /// </summary>
        private string numInstances;
        public string NumInstances
        {
            get => numInstances;
            set
            {
                numInstances = value;
                RaisePropertyChanged("NumInstances");
            }
        }

        private bool dchgTrigger;
        public bool DChgTrigger
        {
            get => dchgTrigger;
            set
            {
                dchgTrigger = value;
                RaisePropertyChanged("DChgTrigger");
            }
        }

        private bool qchgTrigger;
        public bool QChgTrigger
        {
            get => qchgTrigger;
            set
            {
                qchgTrigger = value;
                RaisePropertyChanged("QChgTrigger");
            }
        }

        private bool dupdTrigger;
        public bool DUpdTrigger
        {
            get => dupdTrigger;
            set
            {
                dupdTrigger = value;
                RaisePropertyChanged("DUpdTrigger");
            }
        }

        // Integrity Period can only be configured if IntegrityTrigger is True
        private bool integrityTrigger;
        /// <summary>
        /// Backing field of the private MaxInstances property.
        /// </summary>
        private uint maxInstances;

        /// <summary>
        /// Its setter also notifies IntegrityPeriodEnabled, which reads this same field.
        /// </summary>
        public bool IntegrityTrigger
        {
            get => integrityTrigger;
            set
            {
                integrityTrigger = value;
                RaisePropertyChanged("IntegrityTrigger");
                RaisePropertyChanged("IntegrityPeriodEnabled");
            }
        }

        /// <summary>
        /// Lets the view enable the integrity period field only when the integrity trigger is on,
        /// which matches the rule in ValidateFields.
        /// </summary>
        public bool IntegrityPeriodEnabled { get => integrityTrigger; }

        private bool giTrigger;
        public bool GiTrigger
        {
            get => giTrigger;
            set
            {
                giTrigger = value;
                RaisePropertyChanged("GiTrigger");
            }
        }

        private bool seqNumOpt;
        public bool SeqNumOpt
        {
            get => seqNumOpt;
            set
            {
                seqNumOpt = value;
                RaisePropertyChanged("SeqNumOpt");
            }
        }

        private bool reportTimeStampOpt;
        public bool ReportTimeStampOpt
        {
            get => reportTimeStampOpt;
            set
            {
                reportTimeStampOpt = value;
                RaisePropertyChanged("ReportTimeStampOpt");
            }
        }

        private bool dataSetNameOpt;
        public bool DataSetNameOpt
        {
            get => dataSetNameOpt;
            set
            {
                dataSetNameOpt = value;
                RaisePropertyChanged("DataSetNameOpt");
            }
        }

        private bool reasonForInclusionOpt;
        public bool ReasonForInclusionOpt
        {
            get => reasonForInclusionOpt;
            set
            {
                reasonForInclusionOpt = value;
                RaisePropertyChanged("ReasonForInclusionOpt");
            }
        }

        private bool dataRefOpt;
        public bool DataRefOpt
        {
            get => dataRefOpt;
            set
            {
                dataRefOpt = value;
                RaisePropertyChanged("DataRefOpt");
            }
        }

        private bool entryIdOpt;
        public bool EntryIdOpt
        {
            get => entryIdOpt;
            set
            {
                entryIdOpt = value;
                RaisePropertyChanged("EntryIdOpt");
            }
        }

        private bool configRevOpt;
        public bool ConfigRevOpt
        {
            get => configRevOpt;
            set
            {
                configRevOpt = value;
                RaisePropertyChanged("ConfigRevOpt");
            }
        }

        private bool bufferOverFlowOpt;
        public bool BufferOverFlowOpt
        {
            get => bufferOverFlowOpt;
            set
            {
                bufferOverFlowOpt = value;
                RaisePropertyChanged("BufferOverFlowOpt");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Opens the form for a new block only when the model allows another block and at least one
        /// dataset exists; otherwise it shows an error and ends the edit.
        /// </summary>
        private void NewReportControl()
        {
            if (objReport.ValidateNewReportControlBlock())
            {
                if (DatasetItemSource != null && DatasetItemSource.Count > 0)
                {
                    // Clearing the selection first makes OkClick take the create path instead of
                    // replacing a block.
                    SelectedReport = null;
                    EditPanelVisible = true;
                    SelectPanelEnabled = false;
                    EditReportPanelEnabled = true;
                    MessageName = string.Empty;
                    Description = string.Empty;
                    Dataset = string.Empty;
                    IsBuffered = false;
                    // "0" is outside the 1000 to 3600000 range, but it is checked only once the
                    // integrity trigger is switched on, so the default passes while the trigger
                    // stays off.
                    IntegrityPeriod = "0"; 
                    IsIndexed = true;
                    ReportId = string.Empty;
                    // Same reasoning: "0" is below the minimum buffer time of 1, so a user who
                    // switches on buffering must enter a value before OK succeeds.
                    BufferTime = "0";
                    // Starts at the minimum of 1 instance, which with IsIndexed true passes
                    // validation as long as MaxInstances is at least 1.
                    NumInstances = Constants.REPORT_CONTROL_MIN_INSTANCES.ToString();

                    DChgTrigger = false;
                    QChgTrigger = false;
                    DUpdTrigger = false;
                    IntegrityTrigger = false;
                    GiTrigger = true;
                    SeqNumOpt = false;
                    ReportTimeStampOpt = false;
                    DataSetNameOpt = false;
                    ReasonForInclusionOpt = false;
                    DataRefOpt = false;
                    EntryIdOpt = false;
                    ConfigRevOpt = false;
                    BufferOverFlowOpt = true;

                    // For a new block the limit is just what the model still reports as available.
                    MaxInstances = objReport.AvailableReportInstances;
                    RaiseEditStarted();
                }
                else
                {
                    // The list is reloaded before the error is shown.
                    ReportItemSource = objReport.LoadReport();
                    GetService<IMessageBoxService>().ShowErrorMessage(Base.Properties.Resources.No_dataset_available);
                    RaiseEditEnded();
                }
            }
            else
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Properties.Resources.Max_number_of_allowed_report_control_block_has_been_exceeded);
                RaiseEditEnded();
            }
        }
        /// <summary>
        /// Copies every field of SelectedReport into the form properties, converting the numeric
        /// values to text, and opens the edit panel; SelectedReport must already be set.
        /// </summary>
        public void EditReport()
        {
            EditPanelVisible = true;
            SelectPanelEnabled = false;

            MessageName = SelectedReport.MessageName;
            Description = SelectedReport.Description;
            ReportId = SelectedReport.ReportID;
            Dataset = SelectedReport.Dataset;
            IntegrityPeriod = SelectedReport.IntegritPeriod.ToString();
            IsBuffered = SelectedReport.Bufferd;
            NumInstances = SelectedReport.NumInstances.ToString();
            BufferTime = SelectedReport.BuferTime.ToString();
            IsIndexed = SelectedReport.Indexed;

            DChgTrigger = SelectedReport.DChgTrigger;
            QChgTrigger = SelectedReport.QChgTrigger;
            DUpdTrigger = SelectedReport.DUpdTrigger;
            IntegrityTrigger = SelectedReport.IntegrityTrigger;
            GiTrigger = SelectedReport.GiTrigger;
            SeqNumOpt = SelectedReport.SeqNumOpt;
            ReportTimeStampOpt = SelectedReport.ReportTimeStampOpt;
            DataSetNameOpt = SelectedReport.DataSetNameOpt;
            ReasonForInclusionOpt = SelectedReport.ReasonForInclusionOpt;
            DataRefOpt = SelectedReport.DataRefOpt;
            EntryIdOpt = SelectedReport.EntryIdOpt;
            // The object's ConfigRefOpt is shown in the form's ConfigRevOpt property, and OkClick
            // maps it back the same way.
            ConfigRevOpt = SelectedReport.ConfigRefOpt;
            BufferOverFlowOpt = SelectedReport.BufOvflOpt;

            // The block's own instances are added back to what is available, so it may keep its
            // count: e.g. 3 available plus 2 held gives a limit of 5.
            MaxInstances = objReport.AvailableReportInstances + SelectedReport.NumInstances;
            RaiseEditStarted();
        }
        private void DeleteReport()
        {
            // Removal happens only when the user answers Yes; any other answer leaves the list and
            // selection as they are.
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Base.Properties.Resources.Remove_this_item, false) == MessageBoxResult.Yes)
            {
                RemoveReport();
            }
        }

        /// <summary>
        /// Saves the form in this order: field checks, name check, removal of the block being
        /// edited, building and saving the new object, then resetting the panels and reloading the
        /// list.
        /// </summary>
        protected override void OkClick()
        {
            if (ValidateFields())
            {
                if (SelectedReport != null)
                {
                    // The old name is passed so the model can compare the new name with it when a
                    // block is edited; if the check fails, nothing has been removed yet and the
                    // form stays open.
                    if (!objReport.ValidateNewMessageName(MessageName, SelectedReport.MessageName))
                    {
                        GetService<IMessageBoxService>().ShowErrorMessage(Base.Properties.Resources.Invalid_Parameter);
                        RaiseSetFocusRequested("textbox_MessageName");
                        return;
                    }
                    else
                    {
                        // The edited block is removed before the rebuilt one is saved, so an edit
                        // is stored as remove plus save rather than an in-place change.
                        objReport.RemoveReport(SelectedReport);
                    }
                }
                else
                {
                    // A new block has no previous name, so an empty string is passed to the name
                    // check.
                    if (!objReport.ValidateNewMessageName(MessageName, string.Empty))
                    {
                        GetService<IMessageBoxService>().ShowErrorMessage(Base.Properties.Resources.Invalid_Parameter);
                        RaiseSetFocusRequested("textbox_MessageName");
                        return;
                    }
                }

                // Text fields that do not parse fall back to defaults: e.g. BufferTime "abc" on an
                // unbuffered block becomes 0, and IntegrityPeriod "0" with the trigger off is
                // stored as 0.
                var reportControl = new ReportControlBlockObject
                {
                    MessageName = MessageName,
                    Description = Description,
                    Dataset = Dataset,
                    ReportID = ReportId,
                    Bufferd = IsBuffered,
                    BuferTime = ParseOrDefault(BufferTime, 0),
                    NumInstances = ParseOrDefault(NumInstances, (uint)Constants.REPORT_CONTROL_MIN_INSTANCES),
                    Indexed = IsIndexed,
                    IntegritPeriod = ParseOrDefault(IntegrityPeriod, 0),
                    DChgTrigger = DChgTrigger,
                    QChgTrigger = QChgTrigger,
                    DUpdTrigger = DUpdTrigger,
                    IntegrityTrigger = IntegrityTrigger,
                    GiTrigger = GiTrigger,
                    SeqNumOpt = SeqNumOpt,
                    ReportTimeStampOpt = ReportTimeStampOpt,
                    DataSetNameOpt = DataSetNameOpt,
                    ReasonForInclusionOpt = ReasonForInclusionOpt,
                    DataRefOpt = DataRefOpt,
                    EntryIdOpt = EntryIdOpt,
                    ConfigRefOpt = ConfigRevOpt,
                    BufOvflOpt = BufferOverFlowOpt,
                };

                // After saving, the selection and panels are reset the same way as after a delete,
                // and the list is reloaded from the model so it shows the stored state.
                objReport.SaveReport(reportControl);
                SelectedReport = null;
                SelectPanelEnabled = true;
                EditPanelVisible = false;
                ReportItemSource = objReport.LoadReport();
                RaiseEditEnded();
                RaiseUpdateStatus(string.Empty);
            }
        }

        /// <summary>
        /// Nothing is written to the model; on Yes the form is closed and the list reloaded, so
        /// unsaved form values are dropped.
        /// </summary>
        protected override void CancelClick()
        {
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Base.Properties.Resources.Cancel_Edition, false) == MessageBoxResult.Yes)
            {
                SelectedReport = null;
                SelectPanelEnabled = true;
                EditPanelVisible = false;
                ReportItemSource = objReport.LoadReport();
                RaiseEditEnded();
            }
        }

        /// <summary>
        /// Checks fields in a fixed order and stops at the first failure, showing its error and,
        /// for all but the dataset check, moving focus to the bad text box; returns true only when
        /// every check passes.
        /// </summary>
        public bool ValidateFields()
        {
            if (String.IsNullOrEmpty(MessageName))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Base.Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("textbox_MessageName");
                return false;
            }
            // An exact, case-sensitive match against the loaded dataset names; an empty Dataset,
            // as set by New, fails here until one is chosen.
            if (datasetItemSource.Where(o=> o == Dataset).ToList().Count == 0)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Base.Properties.Resources.Invalid_Dataset);
                return false;
            }
            // uint.TryParse rejects signs, decimals and blanks, so "-5" or "1.5" fails as well as
            // values outside 1 to 3600000; e.g. "0" fails, "100" passes.
            if (IsBuffered && (!uint.TryParse(BufferTime, out uint bufferTime)
                                            || bufferTime < Constants.REPORT_CONTROL_MIN_BUFFER_TIME
                                            || bufferTime > Constants.REPORT_CONTROL_MAX_BUFFER_TIME))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Buffer_Time);
                RaiseSetFocusRequested("textbox_BufferTime");
                return false;
            }
            // Checked against the form's MaxInstances rather than a constant: with a limit of 5,
            // "6" fails and "5" passes.
            if (IsIndexed && (!uint.TryParse(NumInstances, out uint numInstances)
                                || numInstances < Constants.REPORT_CONTROL_MIN_INSTANCES
                                || numInstances > MaxInstances))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Number_of_Instances);
                RaiseSetFocusRequested("textbox_NumInstances");
                return false;
            }
            // Period must be between 1000 and 3600000 when the trigger is on: e.g. "500" fails and
            // "1000" passes.
            if (IntegrityTrigger && (!uint.TryParse(IntegrityPeriod, out uint integrityPeriod)
                                || integrityPeriod < Constants.REPORT_CONTROL_MIN_INTEGRIT_PERIOD
                                || integrityPeriod > Constants.REPORT_CONTROL_MAX_INTEGRIT_PERIOD))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Properties.Resources.Invalid_Integrity_Period_Time);
                RaiseSetFocusRequested("textbox_IntegrityPeriod");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the selected block through the model, then resets selection and panels and
        /// reloads the list, the same end state as a successful OK.
        /// </summary>
        private void RemoveReport()
        {
            objReport.RemoveReport(SelectedReport);
            SelectedReport = null;
            SelectPanelEnabled = true;
            EditPanelVisible = false;
            ReportItemSource = objReport.LoadReport();
            RaiseEditEnded();
            RaiseUpdateStatus(string.Empty);
        }

        /// <summary>
        /// Returns the parsed unsigned value or the fallback: e.g. "12" gives 12, while "", "x" or
        /// "-1" give the fallback.
        /// </summary>
        private static uint ParseOrDefault(string text, uint fallback)
        {
            return uint.TryParse(text, out uint value) ? value : fallback;
        }

        #endregion
    }
}
