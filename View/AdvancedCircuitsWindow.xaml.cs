/*
 * Shows the measurement rows of one analog circuit, which the view model builds from the row,
 * rfloInstances and the nominal frequency. A row's settings button opens a modal window chosen by
 * that row's measurement type. The window closes when the view model raises CloseRequested.
 */
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AdvancedCircuitsWindow.xaml: the measurements of one analog circuit.
    /// </summary>
    public partial class AdvancedCircuitsWindow : Window
    {
        public AdvancedCircuitsWindow(object row, List<int> rfloInstances, decimal nominalFrequency)
        {
            InitializeComponent();
            AdvancedCircuitsViewModel viewModel = new AdvancedCircuitsViewModel(row, rfloInstances, nominalFrequency);
            viewModel.CloseRequested += (s, e) => Close();
            DataContext = viewModel;
        }

        /// <summary>
        /// Opens the settings window of the row's measurement type.
        /// </summary>
        private void button_AdvancedSettings_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's data context is its grid row, so the cast needs the button to
            // sit in a row bound to a RowAdvancedCircuitsViewModel.
            RowAdvancedCircuitsViewModel row = (RowAdvancedCircuitsViewModel)((Button)sender).DataContext;
            Window window;
            if (row.Type == MeasurementsType.Fault_Locator)
            {
                window = new ImpedanceFaultLocatorWindow(row);
            }
            else if (row.Type == MeasurementsType.Symmetrical_Components)
            {
                window = new SymmetricalComponentsNameWindow(row);
            }
            else
            {
                // Any type other than fault locator or symmetrical components opens the PMU
                // window.
                window = new PMUAdvancedWindow(row);
            }
            // The owner is set before ShowDialog, so the dialog stays above this window;
            // ShowDialog blocks until it closes.
            window.Owner = this;
            window.ShowDialog();
        }
    }
}
