/*
 * A dialog for the ON and OFF values of one output's timer setting. It passes edit, focus and
 * close requests from TimerSettingViewModel up to its own events and window actions. The value
 * text boxes accept only digits, because each box reverts to its last valid text. Cancel asks for
 * confirmation before it ends the edit and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Components.Base.ViewModel;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using Services;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for TimerSettingWindow.xaml
    /// </summary>
    public partial class TimerSettingWindow
    {
        private readonly TimerSettingViewModel timerSettingViewModel;
        /// <summary>
        /// Last accepted text per TextBox, keyed by the box's Name, so two boxes with the same Name
        /// would share one entry.
        /// </summary>
        private readonly Dictionary<string, string> previousText;
        public event EventHandler<EventArgs> EditStarted;
        public event EventHandler<EventArgs> EditEnded;

        public TimerSettingWindow(string output)
        {
            this.InitializeComponent();
            this.previousText = new Dictionary<string, string>();

            // The second argument is the output name with every "DIGOUT" removed, so "DIGOUT5"
            // gives "5".
            this.timerSettingViewModel = new TimerSettingViewModel(output, output.Replace("DIGOUT", string.Empty));

            this.timerSettingViewModel.FocusRequested += this.SetFocusEvent;
            this.timerSettingViewModel.EditStarted += this.RaiseEditStarted;
            this.timerSettingViewModel.EditEnded += this.RaiseEditEnded;
            this.timerSettingViewModel.CloseRequested += this.RaiseClosed;
            this.DataContext = this.timerSettingViewModel;
        }
        

        private void textbox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;
            // Matches any character other than 0 to 9, so "12a", "-3" and "1.5" are rejected,
            // while "" and "007" are accepted.
            var regex = new Regex("[^0-9]");

            if (!String.IsNullOrEmpty(tb.Text) && regex.IsMatch(tb.Text))
            {
                // Assigning Text raises TextChanged again; the restored text is valid, so that
                // second pass only stores it. A first bad keystroke with no history empties the
                // box.
                tb.Text = this.previousText.ContainsKey(tb.Name) ? this.previousText[tb.Name] : string.Empty;
                // Moves the caret to the end of the restored text, so typing goes on after it.
                tb.SelectionStart = tb.Text.Length;
                e.Handled = true;
            }
            else
            {
                this.previousText[tb.Name] = tb.Text;
            }
        }

        private void button_RemoveSetting_Click(object sender, RoutedEventArgs e)
        {
            // The window stays open when RemoveSetting returns false.
            if (this.timerSettingViewModel.RemoveSetting())
            {
                this.Close();
            }
        }

        private void DockPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus anywhere in the panel enables both buttons and counts as the start of an edit.
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;
            this.RaiseEditStarted(sender, e);
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            if (this.EditStarted != null)
            {
                // The view model's sender is replaced by this window.
                this.EditStarted(this, new EventArgs());
            }
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (this.EditEnded != null)
            {
                this.EditEnded(this, new EventArgs());
            }
        }

        private void SetFocusEvent(object sender, ParameterEventArgs e)
        {
            // Uses the first parameter's string form; anything other than "ON" or "OFF" leaves the
            // focus where it is.
            var control = ((object[]) e.Parameters)[0].ToString();

            if (control == "ON")
            {
                this.textBox_ValueON.Focus();
            }
            else if (control == "OFF")
            {
                this.textBox_ValueOFF.Focus();
            }
        }

        private void RaiseClosed(object sender, ParameterEventArgs e)
        {
            this.Close();
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Services.MessageBoxResult result = this.timerSettingViewModel.GetService<IMessageBoxService>().ShowQuestionMessage(DR60Configurator.Util.Properties.Resources.Cancel_Edition, false);

            // Only Yes raises EditEnded and closes the window. Closing on the view model's
            // CloseRequested raises no EditEnded from this window.
            if (result == Services.MessageBoxResult.Yes)
            {
                this.RaiseEditEnded(sender, e);
                this.Close();
            }
        }
    }
}
