using Components.Base.View;
using Components.Base.ViewModel;
using Services;
using DR60Configurator.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using DR60Configurator.Objects;
using System.Collections.Generic;

namespace DR60Configurator.View
{
    public partial class ThresholdsUserControl : UserControl
    {
        public ThresholdsViewModel thresholdsViewModel;

        private Window owner;

        public event EventHandler<EventArgs> EditStarted = (d, e) => { };
        public event EventHandler<EventArgs> EditEnded = (d, e) => { };


        /// <summary>
        /// Constructor
        /// </summary>
        public ThresholdsUserControl(Window owner)
        {
            this.owner = owner;
            InitializeComponent();
            // Each measures tab is assigned its own measures type, which UpdateListEvent later
            // reads back to know which list changed.
            FundamentalMeasuresTab.MeasuresType = Util.MeasuresType.FUND;
            BasicMeasuresTab.MeasuresType = Util.MeasuresType.RMS;
            DerivativeMeasuresTab.MeasuresType = Util.MeasuresType.DERIVED;
            SinglePhaseMeasuresTab.MeasuresType = Util.MeasuresType.SINGLE;
            SinglePhaseDerivativeMeasuresTab.MeasuresType = Util.MeasuresType.SINGLE_DERIVED;
            OtherMeasuresTab.MeasuresType = Util.MeasuresType.OTHER;
            TransducerMeasuresTab.MeasuresType = Util.MeasuresType.TRANSDUCER;
        }

        /// <summary>
        /// Load
        /// </summary>
        public void Load()
        {
            //Executed once for all tabs. List of all thresholds
            thresholdsViewModel = new ThresholdsViewModel();
            // A new view model is created on every call, and its edit events drive the OK and
            // Cancel buttons.
            thresholdsViewModel.EditStarted += RaiseEditStarted;
            thresholdsViewModel.EditEnded += RaiseEditEnded;
            this.DataContext = thresholdsViewModel;

            //Show one tab at a time. Fill with data only the selected one.
            if (thresholdsViewModel.AnalogChannelsEnabled)
                FundamentalMeasuresTab.Visibility = Visibility.Visible;
            else if (thresholdsViewModel.TransducerChannelsEnabled)
            {
                tabThresholds.SelectedItem = tabItem_Transducer;
                tabItem_Transducer.Content = TransducerMeasuresTab;
            }
        }

        /// <summary>
        /// RaiseEditStarted. Activation of the Valid and Abandon buttons and launching of the EditStarted event, which informs the ViewMOdel about the new situation.
        /// It is being captured in DR60Configurator.View.TabTriggeringUserControl
        /// </summary>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            // OK and Cancel are enabled together so that the pending edit can be either accepted
            // or dropped.
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;

            EditStarted.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// RaiseEditEnded. Desactivation of the Valid and Abandon buttons and launching of the EditEnded event, which informs the ViewMOdel about the new situation.
        /// It is being captured in DR60Configurator.View.TabTriggeringUserControl
        /// </summary>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;

            EditEnded.Invoke(this, new EventArgs());
        }

        private void EditStatusChangedEvent(object sender, ParameterEventArgs e)
        {
            //Processing of what sent the particular Measures tab when its EditStarted or EditEnded event is launched.
            if (e.Parameters != null)
            {
                // The first element of Parameters is expected to be a bool that tells whether the
                // data changed. A value of false disables OK and Cancel without raising EditEnded.
                bool changed = ((bool)((object[])e.Parameters)[0]);
                button_Ok.IsEnabled = button_Cancel.IsEnabled = changed;
                if (changed)
                    RaiseEditStarted(sender, e);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Load is only called if nothing has loaded yet, so a second Loaded event does not
                // replace the view model.
                if (thresholdsViewModel == null)
                    Load();
            }
            catch (Exception ex)
            {
                // If no message box service is registered, the error is swallowed.
                if (ServiceContainer.Instance.GetService<IMessageBoxService>() != null)
                    ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        private void button_RemoveAll_Click(object sender, RoutedEventArgs e)
        {
            // The tabs are refreshed and the edit ended only when RemoveAllThresholds returns
            // true.
            if (thresholdsViewModel.RemoveAllThresholds())
            {
                RefreshTabs();
                RaiseEditEnded(sender, e);
            }
        }

        /// <summary>
        /// UpdateListEvent
        /// </summary>
        private void UpdateListEvent(object sender, ParameterEventArgs e)
        {
            // Parameters must hold the measures type at index 0 and the threshold list at index 1,
            // otherwise the casts throw.
            Util.MeasuresType measuresType = (Util.MeasuresType)((object[])e.Parameters)[0];
            List<ThresholdObject> measuresList = (List<ThresholdObject>)((object[])e.Parameters)[1];

            thresholdsViewModel.UpdateList(measuresType, measuresList);

            UpdateTabs();
        }

        #region Tabs
        /// <summary>
        /// Update
        /// </summary>
        private void UpdateTabs()
        {
            UpdateTab(FundamentalMeasuresTab);
            UpdateTab(BasicMeasuresTab);
            UpdateTab(DerivativeMeasuresTab);
            UpdateTab(SinglePhaseMeasuresTab);
            UpdateTab(SinglePhaseDerivativeMeasuresTab);
            UpdateTab(OtherMeasuresTab);
            UpdateTab(TransducerMeasuresTab);
        }

        private void UpdateTab(MeasuresUserControl measuresTab)
        {
            // A tab whose view model has not been created yet is skipped.
            if ((measuresTab != null) && (measuresTab.measuresViewModel != null))
                measuresTab.measuresViewModel.CountAvailable = thresholdsViewModel.Count;
        }

        /// <summary>
        /// Refresh
        /// </summary>
        private void RefreshTabs()
        {
            RefreshTab(FundamentalMeasuresTab);
            RefreshTab(BasicMeasuresTab);
            RefreshTab(DerivativeMeasuresTab);
            RefreshTab(SinglePhaseMeasuresTab);
            RefreshTab(SinglePhaseDerivativeMeasuresTab);
            RefreshTab(OtherMeasuresTab);
            RefreshTab(TransducerMeasuresTab);
        }

        private void RefreshTab(MeasuresUserControl measuresTab)
        {
            if (measuresTab != null)
            {
                // Every tab receives the same ThresholdList, so each one is reloaded from the
                // shared list.
                measuresTab.MeasuresList = thresholdsViewModel.ThresholdList;
                measuresTab.Load();
                measuresTab.dataGrid_Measures.Items.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Advanced configuration (CCBM/ANSI)
        /// </summary>
        private void button_Advanced_Click(object sender, RoutedEventArgs e)
        {
            // The edit is started before the modal window opens, because the window works directly
            // on the shared ThresholdList.
            RaiseEditStarted(sender, e);
            button_Ok.IsEnabled = button_Cancel.IsEnabled = true;
            var window = new AdvancedThresholdsWindow(thresholdsViewModel.ThresholdList)
            {
                Owner = owner
            };
            window.ShowDialog();
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Neccessary to avoid other TabItems interfering with the main Thresholds TabControl 
            e.Handled = true;
        }
    }
}
