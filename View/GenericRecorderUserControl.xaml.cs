/*
 * Lets the user edit the settings of one recorder type through a GenericRecorderViewModel, which
 * the constructor creates and sets as the DataContext. Load must run after Owner and RecorderType
 * are set, because it copies Owner into a private field, clears the per-box text history and loads
 * the view model for the current RecorderType. Text edits are filtered by putting back the last
 * accepted value for each text box name. The view model's edit events are raised again with this
 * control as sender, and its focus requests are matched against resource strings to pick the text
 * box to focus.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using Services;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for GenericRecorderUserControl.xaml
    /// </summary>
    public partial class GenericRecorderUserControl : UserControl
    {
        public GenericRecorderViewModel genericRecorderViewModel;
        /// <summary>
        /// Defaults to DigitalRecorder1; the value is read only in Load, so changing it afterwards
        /// has no effect until Load is called again.
        /// </summary>
        public static readonly DependencyProperty RecorderTypeProperty = DependencyProperty.Register("RecorderType",
            typeof(RecorderType), typeof(GenericRecorderUserControl), new PropertyMetadata(RecorderType.DigitalRecorder1));

        public RecorderType RecorderType
        {
            get { return (RecorderType)GetValue(RecorderTypeProperty); }
            set { SetValue(RecorderTypeProperty, value); }
        }

        /// <summary>
        /// Starting with an empty delegate lets the Raise methods invoke these events without a
        /// null check.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };

        public event EventHandler<EventArgs> EditEnded = delegate { };

        public static readonly DependencyProperty OwnerProperty =
            DependencyProperty.Register("Owner", typeof(Window), typeof(GenericRecorderUserControl), new PropertyMetadata(null));

        public Window Owner
        {
            get { return (Window)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }
        /// <summary>
        /// Keyed by TextBox.Name, it holds the last text that passed the filter for each box, and
        /// Load clears it.
        /// </summary>
        private Dictionary<string, string> previousText;
        /// <summary>
        /// Snapshot of Owner taken in Load and used as the owner of the measures dialog; it stays
        /// null until Load runs.
        /// </summary>
        private Window owner;

        public GenericRecorderUserControl()
        {
            InitializeComponent();
            previousText = new Dictionary<string, string>();
            genericRecorderViewModel = new GenericRecorderViewModel();
            genericRecorderViewModel.EditStarted += RaiseEditStarted;
            genericRecorderViewModel.EditEnded += RaiseEditEnded;
            genericRecorderViewModel.FocusRequested += OnFocusRequested;
            this.DataContext = genericRecorderViewModel;
        }

        public void Load()
        {
            owner = Owner;
            previousText.Clear();
            genericRecorderViewModel.Load(RecorderType);
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            RaiseEditStarted(sender, e);
        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            Regex regex;
            switch (textbox.Name)
            {
                case (nameof(textbox_PreFault)):
                case (nameof(textbox_PostFault)):
                case (nameof(textbox_MaximumTime)):
                    // The three time boxes also accept a dot; for example "2.5" matches nothing
                    // here and is kept.
                    regex = new Regex("[^0-9.]");
                    break;
                default:
                    // All other boxes accept digits only: "12a" matches at 'a' and reverts to the
                    // stored "12".
                    regex = new Regex("[^0-9]");
                    break;
            }

            // Empty text is never rejected, so clearing a box is always accepted and stored.
            if (!string.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text))
            {
                // Assigning Text raises TextChanged again; that nested call sees valid text and
                // stores it, so the history stays consistent.
                textbox.Text = previousText.ContainsKey(textbox.Name) ? previousText[textbox.Name] : string.Empty; ;
                // Places the caret after the restored text instead of at the start.
                textbox.SelectionStart = textbox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textbox.Name] = textbox.Text;
            }
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted(this, new EventArgs());
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            EditEnded(this, new EventArgs());
        }

        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            try
            {
                // The first parameter is expected to be a field label; a failed cast or an empty
                // array lands in the catch and is shown as an error message.
                string parameter = ((object[])e.Parameters)[0].ToString();

                if (parameter == global::DR60Configurator.Util.Properties.Resources.Pre_Trigger_Time)
                {
                    textbox_PreFault.Focus();
                }
                else if (parameter == global::DR60Configurator.Util.Properties.Resources.Post_Trigger_Time)
                {
                    textbox_PostFault.Focus();
                }
                else if (parameter == global::DR60Configurator.Util.Properties.Resources.Maximum_Time || parameter == global::DR60Configurator.Util.Properties.Resources.Aggregation_Period)
                {
                    textbox_MaximumTime.Focus();
                }
                else if (parameter == global::DR60Configurator.Util.Properties.Resources.Disable_for)
                {
                    textbox_DisableTime.Focus();
                }
                else if (parameter == global::DR60Configurator.Util.Properties.Resources.Triggers_occurs_in_the_last)
                {
                    textbox_TriggerCount.Focus();
                }
                else if (parameter == global::DR60Configurator.Util.Properties.Resources.Seconds)
                {
                    textbox_TriggerWindow.Focus();
                }
            }
            catch (Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        private void button_SelectMeasures_Click(object sender, RoutedEventArgs e)
        {
            // Shown modally; before Load has run, owner is null and the dialog has no owner
            // window.
            new MeasuresSettingWindow(genericRecorderViewModel) { Owner = owner }.ShowDialog();
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops selection changes from inner controls from bubbling past this control.
            e.Handled = true;
        }
    }
}
