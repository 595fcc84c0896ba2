/*
 * Code-behind for the analog circuit grid, which passes row edits, deletions and combo box or
 * check box changes to the view model and refreshes the grid after each change. The Settings and
 * Advanced buttons open modal windows owned by the window given to the constructor. The Advanced
 * path passes the circuits and the current alert state to the channel dialog and hides the alert
 * when that dialog reports a data update. On load, invalid ratio values make the alert visible and
 * move focus to the grid. EditStarted and EditEnded switch the OK and Cancel buttons on and off.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Services;
using DR60Configurator.ViewModel;
using Components.Base.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for AnalogCircuitUserControl.xaml
    /// </summary>
    public partial class AnalogCircuitsUserControl : UserControl
    {
        public event EventHandler<EventArgs> EditStarted = delegate { };

        public event EventHandler<EventArgs> EditEnded = delegate { };

        private AnalogCircuitsViewModel analogCircuitsViewModel = new AnalogCircuitsViewModel();
        private Window owner;

        public AnalogCircuitsUserControl(Window owner)
        {
            this.owner = owner;
            InitializeComponent();
            // A preview handler runs before the grid's own command handling, so the Delete key can
            // be intercepted here.
            CommandManager.AddPreviewExecutedHandler(datagrid_Circuits, datagrid_Circuits_PreviewExecuted);

            analogCircuitsViewModel.EditStarted += RaiseEditStarted;
            analogCircuitsViewModel.EditEnded += RaiseEditEnded;
            analogCircuitsViewModel.FocusRequested += OnFocusRequested;
            analogCircuitsViewModel.DataUpdated += OnDataUpdated;

            DataContext = analogCircuitsViewModel;
        }

        void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            try
            {
                var identifier = ((object[])e.Parameters)[0].ToString();
                
            }
            catch (Exception ex)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Delete is allowed only while at least one row is selected; other commands are left to
        /// the grid.
        /// </summary>
        private void datagrid_Circuits_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;

            if (e.Command == DataGrid.DeleteCommand)
            {
                e.CanExecute = dataGrid.SelectedItems.Count > 0;
                e.Handled = true;
            }
        }

        private void datagrid_Circuits_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == DataGrid.DeleteCommand)
            {
                // Rows are removed through the view model, and the refresh then makes the grid
                // show the remaining items.
                analogCircuitsViewModel.RemoveCircuits(datagrid_Circuits.SelectedItems);
                e.Handled = true; //This prevents the item from being removed by the DataGrid
                datagrid_Circuits.Items.Refresh();
            }
        }

        private void ComboBox_CurrentInputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;

            //The selection change is slightly delayed and will cause a crash, since no current input is available
            if (comboBox.Text != string.Empty && comboBox.SelectionBoxItem != null && comboBox.SelectedItem != null)
            {
                analogCircuitsViewModel.CurrentInputsSelectionChanged(comboBox.DataContext);
                datagrid_Circuits.Items.Refresh();
            }
        }

        private void ComboBox_VoltageInputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;

            //The selection change is slightly delayed and will cause a crash, since no voltage input is available
            if (comboBox.Text != string.Empty && comboBox.SelectionBoxItem != null && comboBox.SelectedItem != null)
            {
                analogCircuitsViewModel.VoltageInputsSelectionChanged(comboBox.DataContext);
                datagrid_Circuits.Items.Refresh();
            }
        }

        public void Load()
        {
            analogCircuitsViewModel.Load();
        }
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            EditEnded.Invoke(sender, e);
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
        }
        /// <summary>
        /// Runs when the channel dialog raises DataUpdated and hides the alert shown for invalid
        /// ratio values.
        /// </summary>
        private void RaiseAnalogWindowEditEnded(object sender, EventArgs e)
        {
            analogCircuitsViewModel.AlertVisible = false;
        }
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted.Invoke(sender, e);
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
        }

        private void OnDataUpdated(object sender, EventArgs e)
        {
            datagrid_Circuits.Items.Refresh();
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Disable the selection since element is not editable
            e.Handled = true;
        }

        /// <summary>
        /// Passes the row and whether the number box now holds valid input, so the view model can
        /// react to invalid values too.
        /// </summary>
        private void Textbox_INominalValue_IsInputValidChanged(object sender, EventArgs e)
        {
            var textbox = (Components.Base.View.NumberBox)sender;
            analogCircuitsViewModel.CurrentNominalValueSelectionChanged(textbox.DataContext, textbox.IsInputValid);
        }

        private void Textbox_VNominalValue_IsInputValidChanged(object sender, EventArgs e)
        {
            var textbox = (Components.Base.View.NumberBox)sender;
            analogCircuitsViewModel.VoltageNominalValueSelectionChanged(textbox.DataContext, textbox.IsInputValid);
        }

        private void button_Settings_Click(object sender, RoutedEventArgs e)
        {
            var selectedButton = (Button)sender;
            RaiseEditStarted(sender, e);
            button_Ok.IsEnabled = button_Cancel.IsEnabled = true;
            // VerifyCircuitType runs before the dialog opens, so the dialog receives the row after
            // any change made there.
            analogCircuitsViewModel.VerifyCircuitType(selectedButton.DataContext);
            var advancedCircuitWindow = new AdvancedCircuitsWindow(selectedButton.DataContext,
                analogCircuitsViewModel.AvailableRFLOInstances,analogCircuitsViewModel.NominalFrequencyValue) { Owner = owner };
            // ShowDialog blocks until the dialog closes, so the instance list and grid refresh
            // only after its changes are done.
            advancedCircuitWindow.ShowDialog();
             analogCircuitsViewModel.UpdateAvailableRFLOInstances();
            datagrid_Circuits.Items.Refresh();
        }

        private void button_Advanced_Click(object sender, RoutedEventArgs e)
        {
            RaiseEditStarted(sender, e);
            button_Ok.IsEnabled = button_Cancel.IsEnabled = true;
            // The current AlertVisible value becomes the dialog's showAlert flag, which enables
            // its OK and Cancel buttons right away.
            AnalogChannelsWindow advancedWindow = new AnalogChannelsWindow(analogCircuitsViewModel.Circuits, analogCircuitsViewModel.AlertVisible) { Owner = owner };
            advancedWindow.DataUpdated += RaiseAnalogWindowEditEnded;
            advancedWindow.ShowDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Shows the alert button if any ratio received is invalid
            if(!analogCircuitsViewModel.ValidateRatioValues())
            {
                analogCircuitsViewModel.AlertVisible = true;
                datagrid_Circuits.Focus();
            }
        }

        private void CheckBox_OpenDelta_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;

            // With no circuit left to take open delta, a new check is undone at once. Unchecking,
            // or checking while circuits are available, goes to UpdateOpenDelta.
            if(analogCircuitsViewModel.AvailableCircuitsToOpenDelta == 0 && checkBox.IsChecked == true)
            {
                checkBox.IsChecked = false;
            }
            else
            {
                analogCircuitsViewModel.UpdateOpenDelta(checkBox.DataContext);
                datagrid_Circuits.Items.Refresh();
            }
        }
    }
}
