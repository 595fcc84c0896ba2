using Components.Base.ViewModel;
using DR60Configurator.ViewModel;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for SymmetricalComponentsNameWindow.xaml
    /// </summary>
    public partial class SymmetricalComponentsNameWindow : Window
    {
        SymmetricalComponentsNameViewModel viewModel;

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

        public SymmetricalComponentsNameWindow(object data)
        {
            InitializeComponent();

            // The data object is passed to the view model as is; this window never reads it.
            viewModel = new SymmetricalComponentsNameViewModel(data);
            viewModel.EditStarted += RaiseEditStarted;
            viewModel.EditEnded += RaiseEditEnded;
            // The view model can close the window, and that close still goes through
            // Window_Closing.
            viewModel.CloseRequested += RaiseClosed;

            DataContext = viewModel;
        }

        #region Private methods

        private void DockPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            // Focus alone is treated as the start of an edit and enables the buttons.
            RaiseEditStarted(sender, e);
        }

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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // BackupData runs on every close, whether the window is closed by the user or by the
            // view model.
            viewModel.BackupData();
        }
        #endregion
    }
}
