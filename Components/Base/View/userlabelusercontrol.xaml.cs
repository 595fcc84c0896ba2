/*
 * Hosts a UserLabelViewModel as its DataContext and fills it with a header and a collection of
 * binary objects through Load. The view model's edit start and end events are raised again as this
 * control's own events, with the control as sender. Inner text boxes accept only letters, digits
 * and underscore; any other character reverts the box to its last accepted text, remembered by box
 * name. Dispose detaches from the view model and asks it to unregister its events.
 */
using Components.Base.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Components.Base.View
{
    /// <summary>
    /// Interaction logic for UserLabelUserControl.xaml
    /// </summary>
    public partial class UserLabelUserControl : UserControl
    {
        private UserLabelViewModel ulViewModel;
        /// <summary>
        /// Write-only; it forwards the value to the view model created in the constructor.
        /// </summary>
        public int UserLabelLenght { set { ulViewModel.UserLabelMaxLength = value; } }
        public event EventHandler<EventArgs> EditEnded = (e, a) => { };
        public event EventHandler<EventArgs> EditStarted = (e, a) => { };

        public UserLabelUserControl()
        {
            InitializeComponent();
            ulViewModel = new UserLabelViewModel();
            this.DataContext = ulViewModel;
            ulViewModel.EditEnded += RaiseEditEnded;
            ulViewModel.EditStarted += RaiseEditStarted;
        }

        public void Load(string binaryType, ObservableCollection<Objects.BinaryObject> data)
        {
            // Clears the remembered texts so a reverted box cannot restore text from earlier data.
            previousText.Clear();
            ulViewModel.BinaryTypeHeader = binaryType;
            ulViewModel.Data = data;
        }
        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // prevents a normal listview selection in the main tables
            e.Handled = true;
        }

        /// <summary>
        /// Keyed by TextBox.Name, so boxes that share a name also share one remembered text.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> previousText = new System.Collections.Generic.Dictionary<string, string>();

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            TextBox tb = sender as TextBox;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^a-zA-Z0-9_]");

            // Empty text is always accepted and remembered. Typing "ab-" after "ab" was accepted
            // restores "ab" and moves the caret to the end.
            if (!string.IsNullOrEmpty(tb.Text) && regex.IsMatch(tb.Text))
            {
                tb.Text = previousText.ContainsKey(tb.Name) ? previousText[tb.Name] : string.Empty;
                tb.SelectionStart = tb.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[tb.Name] = tb.Text;
            }
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Gaining keyboard focus anywhere in the control raises EditStarted directly, as well
            // as through the view model.
            RaiseEditStarted(sender, e);
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            // The control replaces the view model as sender.
            EditEnded(this, new EventArgs());
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted(this, new EventArgs());
        }

        public void Dispose()
        {
            ulViewModel.EditEnded -= RaiseEditEnded;
            ulViewModel.EditStarted -= RaiseEditStarted;
            ulViewModel.UnregisterEvents();
        }
    }
}
