using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Components.Base.ViewModel;

using DR60Configurator.ViewModel;
using DR60Configurator.Util.Properties;

using Services;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for RecorderUserControl.xaml
    /// </summary>
    public partial class RecorderUserControl : UserControl
    {
        #region Fields

        private RecorderViewModel recorderViewModel;
        private Dictionary<string, string> previousText;
        private Window owner;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [edit started].
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };

        /// <summary>
        /// Occurs when [edit ended].
        /// </summary>
        public event EventHandler<EventArgs> EditEnded = delegate { };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderUserControl"/> class.
        /// </summary>
        public RecorderUserControl(Window owner)
        {
            // The recorder types are set right after InitializeComponent, before any Load runs, so
            // each generic control knows which recorder it stands for.
            InitializeComponent();
            this.owner = owner;
            // Holds the last accepted text for each text box, keyed by control name, so rejected
            // input can be rolled back.
            previousText = new Dictionary<string, string>();

            WaveformRecorder.RecorderType = Util.RecorderType.Waveform;
            DisturbanceRecorder.RecorderType = Util.RecorderType.Disturbance;
            ContinuousDisturbanceRecorder.RecorderType = Util.RecorderType.ContinuousDisturbance;

            recorderViewModel = new RecorderViewModel(owner);
            recorderViewModel.EditStarted += RaiseEditStarted;
            recorderViewModel.EditEnded += RaiseEditEnded;
            recorderViewModel.FocusRequested += OnFocusRequested;

            this.DataContext = recorderViewModel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public void Load()
        {
            // Stale texts from earlier data are dropped so a rollback cannot bring back a value
            // from before the reload.
            previousText.Clear();
            recorderViewModel.Load();
            WaveformRecorder.Load();
            DisturbanceRecorder.Load();
            ContinuousDisturbanceRecorder.Load();
            TrendRecorder.Load();
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Set the validation property after Text is changed in <code>TextBox</code> controls.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            Regex regex;
            // Only textbox_MaximumTime accepts a dot; every other box takes digits only. A dot is
            // not limited to one, so "1.2.3" still passes this filter.
            if (textBox.Name == "textbox_MaximumTime") 
                regex = new Regex("[^0-9.]");
            else
                regex = new Regex("[^0-9]");

            // On a bad character the text goes back to the last accepted value, or to empty if
            // none was stored, and the caret moves to the end. Setting Text raises this handler
            // again with valid text, which then gets stored.
            if (!string.IsNullOrEmpty(textBox.Text) && regex.IsMatch(textBox.Text))
            {
                textBox.Text = previousText.ContainsKey(textBox.Name) ? previousText[textBox.Name] : string.Empty;
                textBox.SelectionStart = textBox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textBox.Name] = textBox.Text;
            }
        }

        /// <summary>
        /// Called when [focus requested].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterEventArgs"/> instance containing the event data.</param>
        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            try
            {
                string parameterName = ((object[])e.Parameters)[0].ToString();
                // Focus is matched against a localized resource string, so the view model has to
                // send that same resource value.
                if (parameterName == DR60Configurator.Util.Properties.Resources.Aggregation_Period)
                {
                    textbox_AggregationPeriod.Focus();
                }
            }
            catch (System.Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Called when [button ok click] event is raised.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void button_Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The three generic recorders are committed together; Trend is committed only when
                // it is visible. If either commit throws, EditEnded is skipped and the buttons
                // stay enabled.
                recorderViewModel.OkClick(new List<GenericRecorderViewModel>()
                {
                    WaveformRecorder.genericRecorderViewModel,
                    DisturbanceRecorder.genericRecorderViewModel,
                    ContinuousDisturbanceRecorder.genericRecorderViewModel
                });
                if (recorderViewModel.TrendRecorderVisible)
                    TrendRecorder.OkClick();
                RaiseEditEnded(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// triggered when the <code>ViewModel</code> raises the <code>EditStarted</code> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            EditStarted(this, new EventArgs());
        }

        /// <summary>
        /// triggered when the <code>ViewModel</code> raises the <code>EditEnded</code> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            // Turning both buttons off marks the control as having no pending edit until keyboard
            // focus comes back.
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
            EditEnded(this, e);
        }

        /// <summary>
        /// triggered when the <code>UserControl</code> gets the keyboard focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus entering anywhere in the panel, buttons included, starts an edit.
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        #endregion
    }
}
