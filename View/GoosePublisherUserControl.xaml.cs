/*
 * Validates GOOSE publisher fields as they are typed and focuses the field that the view model
 * reports. Until Load runs there is no view model or DataContext. Each Load call builds a new
 * GoosePublisherViewModel, subscribes to its events and binds it. TextChanged applies a different
 * pattern to each box by name and puts back that box's last accepted text when the new text fails.
 * The view model's edit events are raised again with this control as sender.
 */
using Components.Base.Util;
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for GoosePublisherUserControl.xaml
    /// </summary>
    public partial class GoosePublisherUserControl : UserControl
    {
        public event EventHandler<EventArgs> EditStarted = delegate { };

        public event EventHandler<EventArgs> EditEnded = delegate { };

        #region Declarations
        private GoosePublisherViewModel gpViewModel;
        /// <summary>
        /// Last accepted text per TextBox.Name, cleared on each Load.
        /// </summary>
        private Dictionary<string, string> previousText;
        #endregion

        public GoosePublisherUserControl()
        {
            InitializeComponent();
            previousText = new Dictionary<string, string>();
        }

        public void Load()
        {
            previousText.Clear();
            gpViewModel = new GoosePublisherViewModel();
            gpViewModel.FocusRequested += OnFocusRequested;
            gpViewModel.EditStarted += RaiseEditStarted;
            gpViewModel.EditEnded += RaiseEditEnded;
            this.DataContext = gpViewModel;
        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            Regex regex = null;
            bool isTextRemoveRequired = false;

            switch (textbox.Name)
            {
                case (nameof(textbox_MessageName)):
                    // Requires a leading letter, so "1abc" reverts while "abc_1" is kept.
                    regex = new Regex("^([a-zA-Z]+[a-zA-Z0-9_]*)${1}");
                    isTextRemoveRequired = !string.IsNullOrEmpty(textbox.Text) && !regex.IsMatch(textbox.Text);
                    break;
                case (nameof(textbox_Description)):
                    // A description may contain anything except '<', ',' and '>'.
                    regex = new Regex("[<,>]");
                    isTextRemoveRequired = !string.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text);
                    break;
                case (nameof(textbox_GooseId)):
                    regex = new Regex("^[a-zA-Z0-9_]+$");
                    isTextRemoveRequired = !string.IsNullOrEmpty(textbox.Text) && !regex.IsMatch(textbox.Text);
                    break;
                case (nameof(textbox_AppId)): //textboxes with hex values
                case (nameof(textbox_VlanId)):
                    // The check below reverts text that is neither a prefix of "0x" nor starts
                    // with it: "0" and "0x" pass, "0x1F" passes, and "1F" reverts.
                    regex = new Regex("^[xa-fA-F0-9]+$");
                    // Non-empty text that neither starts with "0x" nor is a start of "0x"
                    // reverts first.
                    if (textbox.Text.Length > 0 && !"0x".StartsWith(textbox.Text.ToLower(), StringComparison.Ordinal) && textbox.Text.ToLower().IndexOf("0x") != 0)
                    {
                        textbox.Text = previousText.ContainsKey(textbox.Name) ? previousText[textbox.Name] : string.Empty; ;
                        textbox.SelectionStart = textbox.Text.Length;
                    }
                    // Tested against the text after any revert above; "0x1G" fails the pattern
                    // because of 'G' and reverts.
                    isTextRemoveRequired = !string.IsNullOrEmpty(textbox.Text) && !regex.IsMatch(textbox.Text);
                    break;
                case (nameof(textbox_MacAddress)):
                    // Allows hex digits and hyphens, for example "01-0C-CD".
                    regex = new Regex("^[a-fA-F0-9\\-]+$");
                    isTextRemoveRequired = !string.IsNullOrEmpty(textbox.Text) && !regex.IsMatch(textbox.Text);
                    break;
                case (nameof(textbox_MinTime)): //textboxes with whole number values
                case (nameof(textbox_MaxTime)):
                    // Whole numbers only, so any non-digit character causes a revert.
                    regex = new Regex("[^0-9]");
                    isTextRemoveRequired = !string.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text);
                    break;
            }

            // Boxes not named in the switch leave this false, so their text is always stored.
            if (isTextRemoveRequired)
            {
                textbox.Text = previousText.ContainsKey(textbox.Name) ? previousText[textbox.Name] : string.Empty;
                textbox.SelectionStart = textbox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textbox.Name] = textbox.Text;
            }
        }

        #region Private Methods

        //Focus the textbox when an error occurs
        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            // Parameters are compared with the text box control names; a name that matches no
            // branch changes nothing.
            string parameter = ((object[])e.Parameters)[0].ToString();

            if (parameter == nameof(textbox_MessageName))
            {
                textbox_MessageName.Focus();
            }
            else if (parameter == nameof(textbox_Description))
            {
                textbox_Description.Focus();
            }
            else if (parameter == nameof(textbox_GooseId))
            {
                textbox_GooseId.Focus();
            }
            else if (parameter == nameof(textbox_AppId))
            {
                textbox_AppId.Focus();
            }
            else if (parameter == nameof(textbox_VlanId))
            {
                textbox_VlanId.Focus();
            }
            else if (parameter == nameof(textbox_MacAddress))
            {
                textbox_MacAddress.Focus();
            }
            else if (parameter == nameof(textbox_MinTime))
            {
                textbox_MinTime.Focus();
            }
            else if (parameter == nameof(textbox_MaxTime))
            {
                textbox_MaxTime.Focus();
            }
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            // Raised with this control as sender and a new EventArgs, so subscribers never see the
            // view model.
            EditEnded(this, new EventArgs());
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted(this, new EventArgs());
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }
        #endregion
    }
}
