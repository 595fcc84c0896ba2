/*
 * Filters edits of GOOSE input names through a GooseInputsViewModel that the field initialiser
 * creates and the constructor sets as the DataContext. Load clears the text history and reloads
 * the view model. The OK and Cancel buttons are enabled while an edit is in progress and disabled
 * when it ends, and both changes are passed on through this control's own events.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for GooseInputsUserControl.xaml
    /// </summary>
    public partial class GooseInputsUserControl : UserControl
    {
        public event EventHandler<EventArgs> EditStarted = delegate { };

        public event EventHandler<EventArgs> EditEnded = delegate { };

        private GooseInputsViewModel gooseInputsViewModel = new GooseInputsViewModel();
        /// <summary>
        /// Keyed by the TextBox instance rather than its name, holding the last text that passed
        /// the filter.
        /// </summary>
        private Dictionary<TextBox, string> previousText = new Dictionary<TextBox, string>();

        public GooseInputsUserControl()
        {
            InitializeComponent();

            gooseInputsViewModel.EditStarted += RaiseEditStarted;
            gooseInputsViewModel.EditEnded += RaiseEditEnded;

            this.DataContext = gooseInputsViewModel;
        }

        public void Load()
        {
            previousText.Clear();
            gooseInputsViewModel.Load();
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            // OK and Cancel are usable only while an edit is in progress.
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
            EditEnded(sender, e);
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            EditStarted(sender, e);
        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change is marked handled, whether or not it is reverted.
            e.Handled = true;
            TextBox textbox = sender as TextBox;
            // Only letters, digits and underscores are allowed; typing "ab-" makes the box revert
            // to "ab".
            Regex regex = new Regex("[^a-zA-Z0-9_]");

            if (!string.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text))
            {
                textbox.Text = previousText.ContainsKey(textbox) ? previousText[textbox] : string.Empty; ;
                textbox.SelectionStart = textbox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textbox] = textbox.Text;
            }
        }

        protected void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            RaiseEditStarted(sender, e);
        }

        protected void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
