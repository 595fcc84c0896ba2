/*
 * Dialog that hosts the analog channel control: it loads the given circuits into that control,
 * forwards the control's data updates to its own subscribers with itself as sender, and closes
 * once the control reports that editing has ended. Subscribers of EditEnded are notified before
 * the window closes.
 */
using DR60Configurator.Objects;
using DR60Configurator.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AnalogChannelsWindow.xaml
    /// </summary>
    public partial class AnalogChannelsWindow : Window
    {
        private AnalogChannelsWindowViewModel viewModel;

        public event EventHandler<System.EventArgs> EditEnded;

        public event EventHandler<System.EventArgs> DataUpdated;

        public AnalogChannelsWindow(ObservableCollection<AnalogCircuitObject> circuits, bool showAlert)
        {
            InitializeComponent();
            // Load runs before the handlers are attached, so no event raised during loading
            // reaches this window.
            this.AnalogChannelsUserControl.Load(circuits,showAlert);
            this.AnalogChannelsUserControl.EditEnded += RaiseEditEnded;
            this.AnalogChannelsUserControl.DataUpdated += OnDataUpdated;
            this.viewModel = new AnalogChannelsWindowViewModel();
            DataContext = this.viewModel;
        }

        /// <summary>
        /// The window is closed in every case, even when nobody is subscribed to EditEnded.
        /// </summary>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (this.EditEnded != null)
                this.EditEnded(this, new System.EventArgs());
            this.Close();
        }

        void OnDataUpdated(object sender, EventArgs e)
        {
            DataUpdated?.Invoke(this, new System.EventArgs());
        }
    }
}
