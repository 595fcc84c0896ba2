/*
 * Edits advanced settings of a list of thresholds through its view model, and closes when the view
 * model raises CloseRequested.
 */
using DR60Configurator.Objects;
using DR60Configurator.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AdvancedThresholdsWindow.xaml: hysteresis, hold time and filter of the thresholds.
    /// </summary>
    public partial class AdvancedThresholdsWindow : Window
    {
        private AdvancedThresholdsViewModel viewModel;

        public AdvancedThresholdsWindow(List<ThresholdObject> thresholdList)
        {
            InitializeComponent();
            viewModel = new AdvancedThresholdsViewModel(thresholdList);
            viewModel.CloseRequested += (s, e) => Close();
            DataContext = viewModel;
        }

        private void button_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            // An apply-all button passes its bound item and its CommandParameter, cast to string,
            // to ApplyAll.
            Button button = (Button)sender;
            viewModel.ApplyAll(button.DataContext, (string)button.CommandParameter);
        }
    }
}
