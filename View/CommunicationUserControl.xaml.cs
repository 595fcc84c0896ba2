/*
 * Code-behind for a network settings panel that owns its CommunicationViewModel and uses it as the
 * DataContext. It relays the view model's edit start and end events to its own listeners, and
 * turns the OK and Cancel buttons on or off to match. When the view model asks for focus, a field
 * key selects which address, mask or gateway textbox receives it. Typed input is filtered by
 * putting back the last accepted text of the box. Load clears that remembered text before
 * reloading the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using DR60Configurator.ViewModel;
using Components.Base.ViewModel;

namespace DR60Configurator.View
{
    public partial class CommunicationUserControl : System.Windows.Controls.UserControl
    {
        public CommunicationUserControl()
        {
            InitializeComponent();

            // etViewModel is created by its field initializer, which runs before this constructor
            // body, so it is non-null when these handlers are attached.
            this.etViewModel.EditStarted += new EventHandler<EventArgs>(this.RaiseEditStarted);
            this.etViewModel.EditEnded += new EventHandler<EventArgs>(this.RaiseEditEnded);
            this.etViewModel.FocusRequested += new EventHandler<ParameterEventArgs>(this.OnFocusRequested);

            this.DataContext = this.etViewModel;
        }

        /// <summary>
        /// Empty delegates let the Raise methods invoke these events without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };
        public event EventHandler<EventArgs> EditEnded = delegate { };

        private CommunicationViewModel etViewModel = new CommunicationViewModel();

        /// <summary>
        /// Last accepted text for each textbox, keyed by the control's Name; textbox_TextChanged
        /// restores from it when new input is rejected.
        /// </summary>
        private readonly Dictionary<string, string> previousText = new Dictionary<string, string>();

        public void Load()
        {
            // Cleared before reloading so stale values from an earlier load are not restored into
            // the freshly loaded fields.
            this.previousText.Clear();

            this.etViewModel.Load();
        }

        private void OnFocusRequested(Object sender, ParameterEventArgs e)
        {
            try
            {
                // Parameters must be an object array whose first element is a field key built as
                // property name, "_", interface, e.g. "Gateway_ETH1"; a wrong type or empty array
                // throws and is reported below, and keys matching no branch are ignored.
                string sParameter = ((object[])e.Parameters)[0].ToString();

                if (sParameter == ("IpAddress" + "_" + "ETH0"))
                {
                    this.textbox_Ip1.Focus();
                }
                else if (sParameter == ("NetworkMask" + "_" + "ETH0"))
                {
                    this.textbox_NetworkMask1.Focus();
                }
                else if (sParameter == ("Gateway" + "_" + "ETH0"))
                {
                    this.textbox_IpGateway1.Focus();
                }
                else if (sParameter == ("IpAddress" + "_" + "ETH1"))
                {
                    this.textbox_Ip2.Focus();
                }
                else if (sParameter == ("NetworkMask" + "_" + "ETH1"))
                {
                    this.textbox_NetworkMask2.Focus();
                }
                else if (sParameter == ("Gateway" + "_" + "ETH1"))
                {
                    this.textbox_IpGateway2.Focus();
                }
            }
            catch (Exception ex)
            {
                Services.ServiceContainer.Instance.GetService<Services.IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        private void RaiseEditStarted(Object sender, EventArgs e)
        {
            // Both buttons are enabled together while editing and disabled together in
            // RaiseEditEnded.
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;

            this.EditStarted(this, new EventArgs());
        }

        private void RaiseEditEnded(Object sender, EventArgs e)
        {
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = false;

            this.EditEnded(this, new EventArgs());
        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;

            // Default filter for address fields: any character other than a digit or a dot is
            // invalid.
            Regex regex = new Regex("[^0-9.]");  //ip-address textboxes handler. 

            if (textbox.Name == "textbox_PortTimeout1" ||  //timeout textboxes handler
                textbox.Name == "textbox_PortTimeout2")
            {
                regex = new Regex("[^0-9]");  //only digits are accepted
            }

            // Example: typing "a" after "10.0.0." gives "10.0.0.a", which matches, so the text
            // reverts to "10.0.0." (or to empty if nothing was stored for this box) and the caret
            // moves to the end. Assigning Text raises TextChanged again; the restored text passes
            // and is stored again.
            if (!String.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text))
            {
                textbox.Text = this.previousText.ContainsKey(textbox.Name) ? this.previousText[textbox.Name] : String.Empty;
                textbox.SelectionStart = textbox.Text.Length;

                e.Handled = true;
            }
            else
            {
                // Empty text also lands here and is remembered, so a cleared box is a valid state.
                this.previousText[textbox.Name] = textbox.Text;
            }
        }

        private void UserControl_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus entering the control enables OK and Cancel and reports an edit start,
            // even before the view model raises EditStarted.
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed event handled so selection changes inside this control do not
            // bubble to containing elements.
            e.Handled = true;
        }
    }
}
