/*
 * Hosts the report control block editor for one logical device and its report control service
 * configuration. Load builds a ReportControlBlockViewModel, makes it the DataContext, and
 * re-raises the view model's edit and status events as this control's own events. Load can be
 * called before display or left to the Loaded handler. Typing in the named text boxes is checked
 * on each change, and rejected input is replaced by the last accepted text for that box.
 */
using Components.Base.ViewModel;
using Components.ReportControlBlock.ViewModel;
using IEC61850.SCL;
using Services;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.ReportControlBlock.View
{
    /// <summary>
    /// Interaction logic for ReportControlBlockUserControl.xaml
    /// </summary>
    public partial class ReportControlBlockUserControl : UserControl
    {
        /// <summary>
        /// Stays null until Load runs; UserControl_Loaded uses this to tell whether loading already
        /// happened.
        /// </summary>
        private ReportControlBlockViewModel rptViewModel;
        /// <summary>
        /// Holds the last accepted text for each text box, keyed by the control's Name.
        /// </summary>
        private Dictionary<string, string> previousText;
        private tLDevice device;
        private tServiceConfReportControl confReportControl;

        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = (a, b) => { };
        public event EventHandler<EventArgs> EditEnded = (a, b) => { };
        public event EventHandler<EventArgs> UpdateStatusRequested = (a, b) => { };


        public ReportControlBlockUserControl(tLDevice device, tServiceConfReportControl confReportControl)
        {
            InitializeComponent();
            previousText = new Dictionary<string, string>();
            this.device = device;
            this.confReportControl = confReportControl;
        }

        public void Load()
        {
            // Each call creates a new view model and replaces the DataContext, so the bindings
            // follow the latest device and configuration.
            rptViewModel = new ReportControlBlockViewModel(device, confReportControl);
            rptViewModel.FocusRequested += SetFocusEvent;
            rptViewModel.EditStarted += RaiseEditStarted;
            rptViewModel.EditEnded += RaiseEditEnded;
            rptViewModel.UpdateStatusRequested += RaiseUpdateStatus;
            this.DataContext = rptViewModel;
        }

        /// <summary>
        /// Swaps the source device and configuration, then rebuilds the view model through Load.
        /// </summary>
        public void Load(tLDevice device, tServiceConfReportControl confReportControl)
        {
            this.device = device;
            this.confReportControl = confReportControl;
            Load();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Skips loading when Load was already called, since Loaded can also fire again
                // when the control is re-added to the visual tree.
                if (rptViewModel == null)
                {
                    Load();
                }
            }
            catch (Exception ex)
            {
                // Load errors appear only when a message box service is registered; otherwise they
                // are dropped.
                if (ServiceContainer.Instance.GetService<IMessageBoxService>() != null)
                {
                    ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                }
            }
        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            Regex numberRegex;
            bool notNumber = false;
            // Boxes not listed here leave notNumber false, so their text is always accepted.
            switch (txtBox.Name)
            {
                case "textbox_MessageName":
                    // A message name must start with a letter, followed by letters, digits or
                    // underscores: "Rpt_1" is kept, "1Rpt" is reverted.
                    numberRegex = new Regex("^([a-zA-Z]+[a-zA-Z0-9_]*)${1}");
                    // Empty text always passes, so the user can clear a field.
                    notNumber = !string.IsNullOrEmpty(txtBox.Text) && !numberRegex.IsMatch(txtBox.Text) ;
                    break;
                case "textbox_Description":
                    // A description is rejected if it holds '<', ',' or '>', e.g. "a,b".
                    numberRegex = new Regex("[<,>]");
                    notNumber = !string.IsNullOrEmpty(txtBox.Text) && numberRegex.IsMatch(txtBox.Text);
                    break;
                case "textbox_ReportId":
                    numberRegex = new Regex("^[a-zA-Z0-9_]+$");
                    notNumber = !string.IsNullOrEmpty(txtBox.Text) && !numberRegex.IsMatch(txtBox.Text);
                    break;
                case "textbox_IntegrityPeriod":
                case "textbox_BufferTime":
                case "textbox_NumInstances":
                    // Only digits are allowed: "12a" is reverted to the last accepted value, such
                    // as "12".
                    numberRegex = new Regex("^[0-9]+$");
                    notNumber = !string.IsNullOrEmpty(txtBox.Text) && !numberRegex.IsMatch(txtBox.Text);
                    break;
            }
            if (notNumber)
            {
                // Setting Text raises TextChanged again; the restored value passes the same check
                // and is stored again.
                txtBox.Text = previousText.ContainsKey(txtBox.Name)?previousText[txtBox.Name]:"";
                // Puts the caret after the restored text.
                txtBox.SelectionStart = txtBox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[txtBox.Name]= txtBox.Text;
            }
        }

        private void SetFocusEvent(object sender, ParameterEventArgs e)
        {
            // The first parameter names the control to focus; unknown names are ignored.
            string focus = ((object[])e.Parameters)[0].ToString();
            if (focus == textbox_MessageName.Name)
            {
                this.textbox_MessageName.Focus();
            }
            else if (focus == textbox_Description.Name)
            {
                this.textbox_Description.Focus();
            }
            else if (focus == textbox_BufferTime.Name)
            {
                textbox_BufferTime.Focus();
            }
            else if (focus == textbox_NumInstances.Name)
            {
                textbox_NumInstances.Focus();
            }
            else if (focus == checkbox_buffered.Name)
            {
                checkbox_buffered.Focus();
            }
            else if (focus == checkbox_indexed.Name)
            {
                checkbox_indexed.Focus();
            }
            else if (focus == textbox_IntegrityPeriod.Name)
            {
                textbox_IntegrityPeriod.Focus();
            }
        }

        protected void RaiseEditEnded(object sender, EventArgs e)
        {
            // Re-raised with this control as sender, so subscribers never see the view model.
            this.EditEnded(this, new EventArgs());
        }

        protected void RaiseEditStarted(object sender, EventArgs e)
        {
            this.EditStarted(this, new EventArgs());
        }

        protected void RaiseUpdateStatus(object sender, EventArgs e)
        {
            this.UpdateStatusRequested(this, new EventArgs());
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops SelectionChanged from inner lists bubbling up to parent selectors.
            e.Handled = true;//avoids unintended behavior
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Runs EditReport synchronously on the UI thread.
            this.Dispatcher.Invoke((Action)(() =>
            {
                rptViewModel.EditReport();
            }));
        }
    }
}
