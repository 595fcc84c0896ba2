using Components.Base.ViewModel;
using DR60Configurator.Objects;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Manages the "Advanced Settings - Thresholds" Control
    /// </summary>
    public class AdvancedThresholdsViewModel : ControlViewModelBase
    {
        private List<ThresholdObject> thresholdList;
        private List<ThresholdObject> backupList;
        private ObservableCollection<RowAdvancedThresholdsViewModel> rows;

        /// <summary>
        /// Returns a string tha describes the contents of the Window
        /// </summary>
        public string Title
        {
            get
            {
                return Resources.Advanced_Settings_Thresholds;
            }
        }
        
        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string SourceLabel 
        { 
            get
            { 
                return Resources.Source; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string ThresholdLabel 
        { 
            get
            { 
                return Resources.Threshold; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string LogicalNodeLabel 
        { 
            get
            { 
                return Resources.Logical_Node; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string HysteresisLabel 
        { 
            get
            { 
                return Resources.Hysteresis; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string HoldTimeLabel 
        { 
            get
            { 
                return Resources.Hold_Time; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string DfilLabel 
        { 
            get
            { 
                return Resources.Dfil; 
            }
        }

        /// <summary>
        /// Returns a string that describes the unit of milliseconds
        /// </summary>
        public string MillisecondUnit 
        { 
            get
            { 
                return Resources.Millisecond_Unit; 
            }
        }

        /// <summary>
        /// Returns a string that describes the unit of percentage
        /// </summary>
        public string PercentUnit 
        {           
            get
            { 
                return "%"; 
            }
        }

        /// <summary>
        /// Returns a string that describes the unit of dfil
        /// </summary>
        public string DfilUnit 
        { 
            get
            { 
                return Resources.Dfil_Unit; 
            }
        }

        /// <summary>
        /// Returns a string that describes the "AplyAll"  buttons
        /// </summary>
        public string ApplyAllToolTip
        {
            get
            {
                return Resources.Apply_this_value_for_all_thresholds;
            }
        }
        
        /// <summary>
        /// Gets or sets the collection of rows tha conform the grid
        /// </summary>
        public ObservableCollection<RowAdvancedThresholdsViewModel> Rows
        {
            get
            {
                return rows;
            }
            set
            {
                if (value != null)
                {
                    rows = value;
                    RaisePropertyChanged("Rows");
                }
            }
        }

        /// <summary>
        /// Applies a property of a row for all rows
        /// </summary>
        /// <param name="parameter">Row</param>
        /// <param name="type">Property</param>
        public void ApplyAll(object parameter, string type)
        {
            // The parameter must be a RowAdvancedThresholdsViewModel; any other type throws on the
            // cast.
            RowAdvancedThresholdsViewModel row = (RowAdvancedThresholdsViewModel)parameter;
            foreach (RowAdvancedThresholdsViewModel thre in Rows)
            {
                // The type string must be "HoldTime", "Hysteresis" or "DFil"; any other value
                // changes nothing.
                if (type == "HoldTime")
                {
                    thre.HoldTime = row.HoldTime;
                }
                else if (type == "Hysteresis")
                {
                    thre.Hysteresis = row.Hysteresis;
                }
                else if (type == "DFil")
                {
                    thre.Dfil = row.Dfil;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedThresholdsViewModel(List<ThresholdObject> thresholdList)
        {
            this.thresholdList = thresholdList;
            backupList = new List<ThresholdObject>();

            // Only ValueHst, HoldTime and Dfil are backed up, because these are the only fields
            // Cancel restores.
            foreach (ThresholdObject threshold in this.thresholdList)
            {
                ThresholdObject backupThreshold = new ThresholdObject();
                backupThreshold.ValueHst = threshold.ValueHst;
                backupThreshold.HoldTime = threshold.HoldTime;
                backupThreshold.Dfil = threshold.Dfil;
                backupList.Add(backupThreshold);
            }

            Rows = new ObservableCollection<RowAdvancedThresholdsViewModel>();
            foreach (ThresholdObject thre in this.thresholdList)
            {
                // Rows wrap the original threshold objects, so edits apply to the caller's list
                // immediately.
                Rows.Add(new RowAdvancedThresholdsViewModel(thre));
            }
        }

        /// <summary>
        /// Save changes
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                // Any invalid row blocks closing, and nothing is rolled back because edits are
                // already in the list.
                if (Rows.Any(row => !row.IsValid))
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_Parameter);
                }
                else
                {
                    RaiseEditEnded();
                    RaiseCloseRequested();
                }
            }
            catch (Exception ex)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Cancel the changes
        /// </summary>
        protected override void CancelClick()
        {
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Resources.Cancel_Edition) == MessageBoxResult.Yes)
            {
                // Backup entries match thresholds by index, so the list must keep its order and
                // count while the dialog is open.
                for (int i = 0; i < thresholdList.Count(); i++)
                {
                    thresholdList[i].HoldTime = backupList[i].HoldTime;
                    thresholdList[i].ValueHst = backupList[i].ValueHst;
                    thresholdList[i].Dfil = backupList[i].Dfil;
                }

                RaiseEditEnded();
                RaiseCloseRequested();
            }
        }
    }
}
