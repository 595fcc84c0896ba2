/*
 * Connects a PMUCommunicationViewModel to the communication editor view. Load creates the view
 * model, subscribes to its edit and focus events and sets it as DataContext, so the handlers that
 * use viewModel work only after Load has been called. Edit notifications are re-raised with this
 * control as sender. Focus requests name a field by key and move keyboard focus to the matching
 * box, and each number box reports its input validity to the view model for that field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Components.Base.ViewModel;
using Components.Base.View;
using DR60Configurator.ViewModel;
using Services;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for PMUCommunicationUserControl.xaml
    /// </summary>
    public partial class PMUCommunicationUserControl : UserControl
    {
        /// <summary>
        /// These keys are compared with the first parameter of a focus request to choose which
        /// input box receives focus.
        /// </summary>
        private const string eID = "ID";
        private const string eSourcePort = "SourcePort";
        private const string eDestinationPort = "DestinationPort";
        private const string eIpAddress = "IpAddress";

        /// <summary>
        /// Initialising the events with empty delegates lets them be raised without a null check.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };
        public event EventHandler<EventArgs> EditEnded = delegate { };

        private PMUCommunicationViewModel viewModel;

        public PMUCommunicationUserControl()
        {
            this.InitializeComponent();
        }

        public void Load()
        {
            // Each call builds a new view model and rebinds the control to it.
            viewModel = new PMUCommunicationViewModel();
            viewModel.EditStarted += RaiseEditStarted;
            viewModel.EditEnded += RaiseEditEnded;
            viewModel.FocusRequested += OnFocusRequested;
            this.DataContext = viewModel;
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            EditEnded(this, new EventArgs());
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted(this, new EventArgs());
        }

        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            try
            {
                // The parameters must be an object array whose first element names a field. For
                // example, {"SourcePort"} focuses textbox_SourcePort, and unknown names do
                // nothing. Any other shape, such as a non-array, an empty array or a null first
                // element, throws and the exception's message is shown in an error box.
                var parameterName = ((object[])e.Parameters)[0].ToString();
                if (parameterName == eID)
                {
                    textbox_ID.Focus();
                }
                else if (parameterName == eSourcePort)
                {
                    textbox_SourcePort.Focus();
                }
                else if (parameterName == eDestinationPort)
                {
                    textbox_DestinationPort.Focus();
                }
                else if (parameterName == eIpAddress)
                {
                    // The IpAddress key maps to the destination address box.
                    textbox_DestinationAddress.Focus();
                }
            }
            catch (System.Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Called when [selection changed] event is raised.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;

            // A null selected value, for example after the selection is cleared, does not start an
            // edit.
            if (listBox.SelectedValue != null)
            {
                viewModel.StartEdition(listBox.SelectedValue);
            }
            // The event is marked handled in every case so the list's selection change does not
            // bubble to enclosing selectors.
            e.Handled = true;
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        private void textbox_ID_IsInputValidChanged(object sender, EventArgs e)
        {
            var textBox = (NumberBox)sender;
            // Passes whether the box's current text is valid input, so the view model can track
            // the state of each field.
            viewModel.IdSelectionChanged(textBox.IsInputValid);
        }

        private void textbox_SourcePort_IsInputValidChanged(object sender, EventArgs e)
        {
            var textBox = (NumberBox)sender;
            viewModel.SourcePortSelectionChanged(textBox.IsInputValid);
        }

        private void textbox_DestinationPort_IsInputValidChanged(object sender, EventArgs e)
        {
            var textBox = (NumberBox)sender;
            viewModel.DestinationPortSelectionChanged(textBox.IsInputValid);
        }

        private void textbox_DestinationAddress_IsInputValidChanged(object sender, EventArgs e)
        {
            var textBox = (IPv4NumberBox)sender;
            // The address field is an IPv4NumberBox rather than a NumberBox, so the sender is cast
            // to that type.
            viewModel.DestinationAddressSelectionChanged(textBox.IsInputValid);
        }
    }
}
