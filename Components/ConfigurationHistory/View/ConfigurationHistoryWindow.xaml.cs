/*
 * A modal dialog that asks the user to describe a configuration change. Its constructors build a
 * ConfigurationHistoryViewModel from the given labels and make it the DataContext. When the view
 * model raises CloseRequested, the window copies the typed Message into the LogMessage dependency
 * property, so the caller can read it after the dialog returns. It then ends the dialog with the
 * result the view model sent, or simply closes.
 */
using Components.Base.ViewModel;
using Components.ConfigurationHistory.ViewModel;
using Services;
using System;
using System.Windows;

namespace Components.ConfigurationHistory.View
{
    /// <summary>
    /// Interaction logic for ConfigurationHistoryWindow.xaml
    /// </summary>
    public partial class ConfigurationHistoryWindow : Window
    {
        private ConfigurationHistoryViewModel configHistoryViewModel;

        public static readonly DependencyProperty LogMessageProperty =
         DependencyProperty.Register(nameof(LogMessage), typeof(string), typeof(ConfigurationHistoryWindow), new PropertyMetadata(null));

        public string LogMessage
        {
            get { return (string)GetValue(LogMessageProperty); }
            set { SetValue(LogMessageProperty, value); }
        }

        /// <summary>
        /// The parameterless form uses the localized title and Cancel and Send resource labels.
        /// </summary>
        public ConfigurationHistoryWindow() : this(Components.LanguageResources.Properties.Resources.Sending_Configuration, Components.LanguageResources.Properties.Resources.Cancel, Components.LanguageResources.Properties.Resources.Send)
        { }

        public ConfigurationHistoryWindow(string windowTitle, string cancelButtonLabel, string genericButtonLabel)
        {
            Load(windowTitle, cancelButtonLabel, genericButtonLabel);
        }

        private void Load(string windowTitle, string cancelButtonLabel, string genericButtonLabel)
        {
            /*
             * Load and initialize the View.
             */
            this.InitializeComponent();

            this.button_Generic.Focus();

            /*
             * Load and initialize the ViewModel.
             */
            try
            {
                // Blank labels are replaced by defaults inside the view model. If this throws, the
                // error is shown in a message box, and the window stays open with no DataContext.
                this.configHistoryViewModel = new ConfigurationHistoryViewModel(windowTitle, cancelButtonLabel, genericButtonLabel);
                this.configHistoryViewModel.CloseRequested += this.OnCloseRequested;
                this.DataContext = this.configHistoryViewModel;  // set the data context for the window
            }
            catch (Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        private void OnCloseRequested(object sender, ParameterEventArgs e)
        {
            // The message is copied on both OK and Cancel, before the window closes.
            this.LogMessage = this.configHistoryViewModel.Message;
            // The view model sends true for OK and false for Cancel. The cast expects a bool.
            // Setting DialogResult ends a ShowDialog call with that value. Without a parameter,
            // the window only closes.
            if (e.Parameters.Length > 0 && e.Parameters[0] != null)
            {
                this.DialogResult = (bool)e.Parameters[0];
            }
            else
            {
                this.Close();
            }
        }
    }
}
