/*
 * Shows a PMUAdvancedViewModel, built from the constructor's data, in a window. The view model's
 * edit-start and edit-end notifications are re-raised as the window's own events with the window
 * as sender. The window closes itself when the view model requests it, and on closing it asks the
 * view model to back up its data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Components.Base.ViewModel;
using DR60Configurator.ViewModel;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for PMUAdvancedWindow.xaml
    /// </summary>
    public partial class PMUAdvancedWindow : Window
    {
        private PMUAdvancedViewModel viewModel;

        public event EventHandler<EventArgs> EditStarted;
        public event EventHandler<EventArgs> EditEnded;

        public PMUAdvancedWindow(object data)
        {
            InitializeComponent();

            viewModel = new PMUAdvancedViewModel(data);
            viewModel.EditStarted += RaiseEditStarted;
            viewModel.EditEnded += RaiseEditEnded;
            viewModel.CloseRequested += RaiseClosed;
            this.DataContext = viewModel;
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            // These events have no default empty handler, so each is checked for subscribers
            // before it is raised.
            if (EditStarted != null)
            {
                EditStarted(this, new EventArgs());
            }
        }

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

        private void DockPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Any keyboard focus entering the dock panel enables OK and Cancel and reports that
            // editing has started, even if nothing is changed afterwards.
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking nested selection changes as handled stops them bubbling up to ancestor
            // handlers.
            e.Handled = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // BackupData runs on every close, including a close the view model itself requested
            // through CloseRequested.
            viewModel.BackupData();
        }

    }
}
