using DR60Configurator.ViewModel;
using Services;
using System;
using Components.Base.ViewModel;
using Components.Base.View;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for ImpedanceFaultLocatorWindow.xaml
    /// </summary>
    public partial class ImpedanceFaultLocatorWindow : Window
    {
        /// <summary>
        /// ImpedanceFaultLocatorViewModel of this window
        /// </summary>
        private ImpedanceFaultLocatorViewModel viewModel;

        /// <summary>
        /// Event handler Edit Started
        /// </summary>
        public event EventHandler<EventArgs> EditStarted;

        /// <summary>
        /// Event handler Edit Ended.
        /// </summary>
        public event EventHandler<EventArgs> EditEnded;

        /// <summary>
        /// initialization
        /// </summary>
        /// <param name="data"></param>
        public ImpedanceFaultLocatorWindow(object data)
        {
            InitializeComponent();

            // The view model is built from the caller's data before any handler is attached, so
            // events it raises while being built are not forwarded.
            viewModel = new ImpedanceFaultLocatorViewModel(data);

            viewModel.EditStarted += RaiseEditStarted;

            viewModel.EditEnded += RaiseEditEnded;

            viewModel.CloseRequested += RaiseClosed;

            viewModel.FocusRequested += OnFocusRequested;

            // DataContext is set last, after all subscriptions, so bindings only start once the
            // handlers are wired.
            this.DataContext = viewModel;
        }

        /// <summary>
        /// DockPanel got keyboard focus event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Enable Ok and Cancel buttons
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;
            
            RaiseEditStarted(sender, e);
        }

        /// <summary>
        /// Raise Edit Started event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            // These events have no empty default handler, so the null check is needed before
            // raising them.
            if (this.EditStarted != null)
            {
                // The window is always passed as sender, and fresh empty args are passed, whatever
                // the view model or the focus event supplied.
                this.EditStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raise Edit Ended Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (this.EditEnded != null)
            {
                this.EditEnded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raise Closed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseClosed(object sender, ParameterEventArgs e)
        {
            // Closing from here still runs Window_Closing, so data is backed up on both a
            // requested close and a user close.
            this.Close();
        }

        /// <summary>
        /// On Focus Requested event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            // Reading the first parameter throws when the list is empty or the entry is null; the
            // error message is shown to the user rather than crashing the window.
            try
            {
                string parameterName = e.Parameters[0].ToString();
                // Names are matched exactly and case-sensitively; any other name leaves focus
                // where it is.
                if (parameterName == "Length")
                {
                    textbox_Length.Focus();
                }
                else if (parameterName == "R0")
                {
                    this.textbox_R0.Focus();
                }

                else if (parameterName == "X0")
                {
                    this.textbox_X0.Focus();
                }

                else if (parameterName == "R1")
                {
                    this.textbox_R1.Focus();
                }

                else if (parameterName == "X1")
                {
                    this.textbox_X1.Focus();
                }

            }
            catch (Exception ex)
            {
                IMessageBoxService messageBoxService = ServiceContainer.Instance.GetService<IMessageBoxService>();
                messageBoxService.ShowErrorMessage(ex.Message);
            }
        }        

        /// <summary>
        /// Event handler for Is input textbox Length Changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_Length_IsInputValidChanged(object sender, EventArgs e)
        {
            DecimalNumberBox textbox = (DecimalNumberBox)sender;
            // Each box reports only its own validity flag; the view model keeps one flag per
            // field, so a new field needs its own handler and view-model method.
            viewModel.LengthSelectionChanged(textbox.IsInputValid);
        }

        /// <summary>
        /// Event handler for Is input textbox R0 Changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_R0_IsInputValidChanged(object sender, EventArgs e)
        {
            DecimalNumberBox textbox = (DecimalNumberBox)sender;
            viewModel.R0SelectionChanged(textbox.IsInputValid);
        }

        /// <summary>
        /// Event handler for Is input textbox X0 Changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_X0_IsInputValidChanged(object sender, EventArgs e)
        {
            DecimalNumberBox textbox = (DecimalNumberBox)sender;
            viewModel.X0SelectionChanged(textbox.IsInputValid);
        }

        /// <summary>
        /// Event handler for Is input textbox R1 Changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_R1_IsInputValidChanged(object sender, EventArgs e)
        {
            DecimalNumberBox textbox = (DecimalNumberBox)sender;
            viewModel.R1SelectionChanged(textbox.IsInputValid);
        }

        /// <summary>
        /// Event handler for Is input textbox X1 Changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_X1_IsInputValidChanged(object sender, EventArgs e)
        {
            DecimalNumberBox textbox = (DecimalNumberBox)sender;
            viewModel.X1SelectionChanged(textbox.IsInputValid);
        }

        /// <summary>
        /// Handle the event when window about to close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close path, including the title-bar close button, before the window
            // goes away.
            viewModel.BackupData();
        }
    }
}
