/*
 * Code-behind for the analog channel list: it filters what can be typed into each channel text
 * box, restores the last accepted text when a keystroke is rejected, and wires the view model's
 * edit, focus and data events to the host. The view model is created with the control and becomes
 * its DataContext, and the hosting window supplies the circuits through Load. EditStarted and
 * EditEnded also turn the OK and Cancel buttons on and off, while the data update and lost-focus
 * paths re-read the channel values into the list.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;
using DR60Configurator.ViewModel;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AnalogChannelsUserControl.xaml
    /// </summary>
    public partial class AnalogChannelsUserControl : UserControl
    {
        /// <summary>
        /// Each event starts with an empty delegate, so the handlers below can invoke it before
        /// anyone has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };

        public event EventHandler<EventArgs> EditEnded = delegate { };

        public event EventHandler<EventArgs> DataUpdated = delegate { };

        private AnalogChannelsViewModel analogChannelsViewModel = new AnalogChannelsViewModel();

        /// <summary>
        /// Last accepted text for each text box instance, so rows with same-named boxes keep
        /// separate entries.
        /// </summary>
        private Dictionary<TextBox, string> previousText = new Dictionary<TextBox, string>();

        public AnalogChannelsUserControl()
        {
            InitializeComponent();

            analogChannelsViewModel.EditStarted += RaiseEditStarted;
            analogChannelsViewModel.EditEnded += RaiseEditEnded;
            analogChannelsViewModel.FocusRequested += OnFocusRequested;
            analogChannelsViewModel.DataUpdated += OnDataUpdated;

            DataContext = analogChannelsViewModel;
        }

        /// <summary>
        /// The allowed characters depend on the box name: nominal value takes digits only, ratio
        /// takes digits and dots, and any other box also takes a minus sign. Empty text always
        /// counts as valid. For example, a nominal box holding "12" that receives "12a" matches
        /// [^0-9] on the "a", so it goes back to "12" with the caret at position 2.
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            var isInvalidInput = false;
            Regex rx;

            switch (textBox.Name)
            {
                case "textbox_NominalValue":
                    rx = new Regex("[^0-9]");
                    isInvalidInput = string.IsNullOrEmpty(textBox.Text) ? false : rx.IsMatch(textBox.Text);
                    break;
                case "textbox_Ratio":
                    rx = new Regex("[^0-9.]");
                    isInvalidInput = string.IsNullOrEmpty(textBox.Text) ? false : rx.IsMatch(textBox.Text);
                    break;
                default:
                    rx = new Regex("[^0-9.-]");
                    isInvalidInput = string.IsNullOrEmpty(textBox.Text) ? false : rx.IsMatch(textBox.Text);
                    break;
            }

            if (isInvalidInput)
            {
                // Setting Text raises TextChanged again; the restored value was accepted before or
                // is empty, so that second pass passes the check and just stores the same value.
                textBox.Text =
                    previousText.ContainsKey(textBox) ? previousText[textBox] : string.Empty;

                // Puts the caret back at the end, because replacing Text would otherwise leave it
                // at the start.
                textBox.SelectionStart = textBox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textBox] = textBox.Text;
            }

        }

        /// <summary>
        /// If the parameters are not an object array, or the array is empty, the exception message
        /// is shown through the message box service.
        /// </summary>
        void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            try
            {
                var identifier = ((object[])e.Parameters)[0].ToString();

            }
            catch (Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        void OnDataUpdated(object sender, EventArgs e)
        {
            DataUpdated?.Invoke(sender, e);
        }

        private void button_ApplyClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // CommandParameter identifies which value to apply, and the button's DataContext is
            // the row it belongs to.
            analogChannelsViewModel.ApplyAll(button.DataContext, button.CommandParameter.ToString());
        }

        public void Load(ObservableCollection<AnalogCircuitObject> circuits, bool showAlert)
        {
            this.previousText.Clear();
            analogChannelsViewModel.Load(Circuits: circuits,showAlert: showAlert);
            // When an alert is shown, OK and Cancel are enabled at once, so the user can confirm
            // or cancel without editing first.
            if (showAlert)
                button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
        }
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            EditEnded.Invoke(sender, e);
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted.Invoke(sender, e);
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
        }
        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Once the view model recomputes the channels, Items.Refresh makes the list re-read every
        /// row, so the recomputed values appear.
        /// </summary>
        private void Numberbox_SecondaryValue_LostFocus(object sender, RoutedEventArgs e)
        {
            analogChannelsViewModel.UpdateChannels();
            e.Handled = true;
            listview_channels.Items.Refresh();
        }
    }
}
