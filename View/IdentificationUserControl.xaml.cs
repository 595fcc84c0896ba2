using Components.Base.ViewModel;
using Components.Base.View;
using DR60Configurator.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for IdentificationUserControl.xaml
    /// </summary>
    public partial class IdentificationUserControl : UserControl
    {    
        /// <summary>
        /// EditStarted
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };

        /// <summary>
        /// EditEnded
        /// </summary>
        public event EventHandler<EventArgs> EditEnded = delegate { };

        /// <summary>
        /// Identification View Model
        /// </summary>
        private IdentificationViewModel idViewModel = new IdentificationViewModel();

        /// <summary>
        /// Store the previous text
        /// </summary>
        private Dictionary<string, string> previousText = new Dictionary<string, string>();
        /// <summary>
        /// IdentificationUserControl
        /// </summary>
        public IdentificationUserControl()
        {
            InitializeComponent();

            // Enabel ToolTip for all textbox
            var tooltipMsg = Common.GetNameToolTip();
            textbox_Prefix.ToolTip = tooltipMsg;
            textbox_Ident.ToolTip = tooltipMsg;
            textbox_Location.ToolTip = tooltipMsg;
            textbox_Owner.ToolTip = tooltipMsg;
            textbox_EpsName.ToolTip = tooltipMsg;
            textbox_PrimaryOperator.ToolTip = tooltipMsg;
            textbox_SecondaryOperator.ToolTip = tooltipMsg;
            textbox_MasterResId.ToolTip = tooltipMsg;

            idViewModel.EditStarted += RaiseEditStarted;

            idViewModel.EditEnded += RaiseEditEnded;

            idViewModel.FocusRequested += OnFocusRequested;

            DataContext = idViewModel;
        }

        /// <summary>
        /// Load data
        /// </summary>
        public void Load()
        {
            // Clear all previous saved text
            previousText.Clear();

            idViewModel.Load();
        }

        /// <summary>
        /// Event handles on Text Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every TextBox in the XAML routes TextChanged here; the rule is chosen by the
            // control's x:Name, so renaming a box in XAML silently moves it to the default rule.
            Regex regex;
            var tb = sender as TextBox;    

            var isInputInvalid = false;
            switch (tb.Name)
            {                    
                case "textbox_Latitude":
                case "textbox_Longitude":
                    // Like altitude below, but south and west are negative: a leading minus is allowed,
                    // so "-23.5" and a lone "-" while typing pass.
                    regex = new Regex("^-?([0-9]+\\.?[0-9]*)?${1}");
                    isInputInvalid = (string.IsNullOrEmpty(tb.Text) ? false : !regex.IsMatch(tb.Text));
                    break;
                case "textbox_Altitude":
                    //Allow all non-negative number
                    regex = new Regex("^([0-9]+\\.?[0-9]*)${1}");
                    // Empty text is always accepted so the user can clear a field. Digits with at
                    // most one dot pass: "12.5" and "12." are accepted, "-3" and ".5" are
                    // rejected.
                    isInputInvalid = (string.IsNullOrEmpty(tb.Text) ? false : !regex.IsMatch(tb.Text));
                    break;
                case "textbox_Ident":
                case "textbox_Prefix":
                    // Start with alphabactical, no space or special character
                    regex = new Regex("^([a-zA-Z]+[a-zA-Z0-9_]*)${1}");
                    // Must start with a letter, then letters, digits or underscore: "Bay_1"
                    // passes, "1Bay" and "Bay 1" are rejected.
                    isInputInvalid = (string.IsNullOrEmpty(tb.Text) ? false : !regex.IsMatch(tb.Text));
                    break;
                default:
                    // Allow alphanumeric or underscore.
                    regex = new Regex("[^a-zA-Z0-9_]");
                    isInputInvalid = (string.IsNullOrEmpty(tb.Text) ? false : regex.IsMatch(tb.Text));
                    break;
            }


            if (isInputInvalid)
            {              
                // Invalid input, undo action
                tb.Text = previousText.ContainsKey(tb.Name) ? previousText[tb.Name] : "";
                // Puts the caret at the end, since replacing Text would otherwise move it to the
                // start.
                tb.SelectionStart = tb.Text.Length;
                e.Handled = true;
            }
            else
            {
                // Save the current text
                previousText[tb.Name] = tb.Text;
            }
        }
        
        /// <summary>
        /// Event handle on focus requested.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            // Only the first parameter is read; names with no matching box are ignored.
            string paraName = e.Parameters[0].ToString();

            switch (paraName)
            {                
                case "Identifier":
                    textbox_Ident.Focus();
                    break;
                case "Location":
                    textbox_Location.Focus();
                    break;                
                case "Owner":
                    textbox_Owner.Focus();
                    break;
                case "Latitude":
                    textbox_Latitude.Focus();
                    break;
                case "Longitude":
                    textbox_Longitude.Focus();
                    break;
                case "Altitude":
                    textbox_Altitude.Focus();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Raise EditEnded event to ConfigurationViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            // Ok and Cancel stay enabled only between an edit starting and ending.
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = false;
            EditEnded(sender, e);
        }

        /// <summary>
        /// Raise EditStarted event to ConfigurationViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;
            EditStarted(sender, e);
        }

        /// <summary>
        /// Dockpannel Got Keyboard focused event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Any keyboard focus inside the panel, including a tab into it, counts as the start of
            // an edit.
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed event handled so it does not bubble further up the tree.
            e.Handled = true;
        }
    }
}
