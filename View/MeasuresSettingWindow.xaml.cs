using Components.Base.ViewModel;
using DR60Configurator.ViewModel;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for MeasuresSettingWindow.xaml
    /// </summary>
    public partial class MeasuresSettingWindow : Window
    {
        /// <summary>
        /// Built from whichever parent recorder view model is passed to a constructor; both
        /// constructors wire the same events.
        /// </summary>
        MeasuresSettingViewModel msViewModel;

        #region Events

        /// <summary>
        /// Event triggered when the user started modify the configuration.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted;

        /// <summary>
        /// Event triggered when the user ended modify the configuration.
        /// </summary>
        public event EventHandler<EventArgs> EditEnded;

        #endregion

        public MeasuresSettingWindow(GenericRecorderViewModel parentViewModel)
        {
            InitializeComponent();

            // Only the label, measures list and type of the generic recorder are passed on.
            msViewModel = new MeasuresSettingViewModel(parentViewModel.RecorderLabel, parentViewModel.MeasuresList, parentViewModel.Type);

            msViewModel.EditStarted += RaiseEditStarted;
            msViewModel.EditEnded += RaiseEditEnded;
            // A close request from the view model closes the window, so the view model controls
            // when the dialog ends.
            msViewModel.CloseRequested += RaiseClosed;

            DataContext = msViewModel;
        }

        public MeasuresSettingWindow(TrendRecorderViewModel parentViewModel)
        {
            InitializeComponent();

            // Takes the same three values from a trend recorder, so both recorder kinds share one
            // settings view model.
            msViewModel = new MeasuresSettingViewModel(parentViewModel.RecorderLabel, parentViewModel.MeasuresList, parentViewModel.Type);

            msViewModel.EditStarted += RaiseEditStarted;
            msViewModel.EditEnded += RaiseEditEnded;
            msViewModel.CloseRequested += RaiseClosed;

            DataContext = msViewModel;
        }

        #region Private methods

        /// <summary>
        /// Catch the start edit event from the ViewModel and raise it as the UserControl.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Event attributes.</param>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            if (EditStarted != null)
            {
                EditStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Catch the end edit event from the ViewModel and raise it as the UserControl.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Event attributes.</param>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (EditEnded != null)
            {
                EditEnded(this, new EventArgs());
            }
        }

        private void RaiseClosed(object sender, ParameterEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// function to deselect when the treeview is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeview_Selected(object sender, RoutedEventArgs e)
        {
            (e.OriginalSource as TreeViewItem).IsSelected = false;
        }

        private void DockPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Any focus entering the panel enables OK and Cancel and reports the start of an edit,
            // even before anything changes.
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            RaiseEditStarted(sender, e);
        }
        #endregion
    }
}
