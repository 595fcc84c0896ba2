/*
 * Code-behind for the synchronization settings editor. It filters typed input in its text boxes,
 * enables or disables the OK and Cancel buttons, and relays edit-start and edit-end notifications
 * from its view model to its own listeners. Each box's last accepted text is kept so invalid input
 * can be reverted, and Load clears that cache before the view model reloads. Keyboard focus
 * entering the control counts as the start of an edit.
 */
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using Components.Base.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for SynchronizationUserControl.xaml
    /// </summary>
    public partial class SynchronizationUserControl : UserControl
    {
        /// <summary>
        /// Initialized with empty delegates so the events can be raised without a null check when
        /// nobody subscribes.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };
        public event EventHandler<EventArgs> EditEnded = delegate { };
        
        private SynchronizationViewModel synchViewModel = new SynchronizationViewModel();

        /// <summary>
        /// Last accepted text for each text box, keyed by control name; a rejected change falls
        /// back to this value, or to empty if none is stored.
        /// </summary>
        private Dictionary<string, string> previousText = new Dictionary<string, string>();

        public SynchronizationUserControl()
        {
            InitializeComponent();
            synchViewModel.EditStarted += RaiseEditStarted;
            synchViewModel.EditEnded += RaiseEditEnded;
            synchViewModel.FocusRequested += OnFocusRequested;

            this.DataContext = synchViewModel;
        }

        public void Load()
        {
            previousText.Clear();
            synchViewModel.Load();
        }

        /// <summary>
        /// Handles the TextChanged event of the Textbox controls
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            Regex regex;

            // The ID box must start with "0x". Any text that does not start with it, other than an
            // empty box or a lone "0" while the prefix is typed, is replaced by the last accepted
            // value, or emptied, before the hex check runs.
            if (tb.Name == nameof(this.textbox_ID))
            {
                // Matches only a run of disallowed characters that reaches the end of the text, so
                // the last character decides: "0x1G" is rejected, "0x1F" is kept.
                regex = new Regex("[^xa-fA-F0-9]+$");
                if (tb.Text.ToLower().IndexOf("0x") != 0 && tb.Text.Length > 0 && tb.Text != "0")
                {
                    tb.Text = previousText.ContainsKey(tb.Name) ? previousText[tb.Name] : string.Empty;
                    // Replacing Text moves the caret to the start, so it is put back at the end.
                    // The assignment also raises TextChanged again, so the restored value goes
                    // through this handler once more.
                    tb.SelectionStart = tb.Text.Length;
                }
            }
            else
            {
                regex = new Regex(@"[^0-9]");
            }

            // Empty text is always accepted. For boxes other than ID, a non-digit anywhere, as in
            // "12a", rejects the whole change.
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

        /// <summary>
        /// Raises the Edit Started event.
        /// </summary>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;
            this.EditStarted(this, new EventArgs());
        }

        /// <summary>
        /// Raises the Edit Ended event.
        /// </summary>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = false;
            this.EditEnded(this, new EventArgs());
        }

        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            // The first parameter names a view-model field; unknown names are ignored and focus
            // stays where it is.
            string controlName = ((object[])e.Parameters)[0].ToString();

            switch (controlName)
            {
                case "GrandmasterPriority1":
                    textbox_GrandmasterPriority1.Focus();
                    break;
                case "GrandmasterPriority2":
                    textbox_GrandmasterPriority2.Focus();
                    break;
                case "AnnounceReceiptTimeout":
                    textbox_AnnounceReceiptTimeout.Focus();
                    break;
                case "ID":
                    textbox_ID.Focus();
                    break;
                case "Priority":
                    textbox_Priority.Focus();
                    break;
                case "HoldoverTime":
                    textbox_HoldoverTime.Focus();
                    break;
                default:
                    break;
            }
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Any keyboard focus inside the control, including moving between its boxes, enables
            // OK and Cancel and raises EditStarted.
            this.RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking selection changes handled stops them from bubbling up to ancestor elements,
            // such as an enclosing selector.
            e.Handled = true;
        }
    }
}
