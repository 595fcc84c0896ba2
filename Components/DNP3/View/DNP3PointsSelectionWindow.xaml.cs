/*
 * A WPF dialog that moves DNP3 points between an unselected grid and a selected grid, where the
 * selected side also shows three class columns. The constructor picks an analog-input or generic
 * view model and a matching grid from the object type. It routes the view model's edit and close
 * events back to this window, then calls Load to set localized headers and pass the point list to
 * the view model. The select and unselect buttons pass the highlighted rows to the view model's
 * SetState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Components.Base.ViewModel;
using Components.DNP3;
using Components.DNP3.Model;
using Components.DNP3.Util;
using Components.DNP3.ViewModel;
using Components.LanguageResources.Properties;

namespace Components.DNP3.View
{
	/// <summary>
	/// Interaction logic for DNP3PointsSelectionWindow.xaml
	/// </summary>
	public partial class DNP3PointsSelectionWindow : Window
	{
		public event EventHandler EditStarted = delegate { };
		public event EventHandler EditEnded = delegate { };

		private DNP3PointsSelectionViewModel dnp3PointsSelectionViewModel;
        /// <summary>
        /// Holds the last accepted text of each TextBox, keyed by its Name, so a rejected edit can
        /// be rolled back.
        /// </summary>
        private readonly Dictionary<string, string> previousText = new Dictionary<string, string>();
		private List<DataPointObject> dataPoints = new List<DataPointObject>();
		/// <summary>
		/// This grid is built in code rather than declared in XAML, so the constructor has to host
		/// it in scrollViewer_Selected and give it a style.
		/// </summary>
		private PointDataGrid dataGrid_Selected;

		public DNP3PointsSelectionWindow(ref DNP3Configuration dnp3Config, DNP3ObjectType type, List<DataPointObject> dataPointList)
		{
			InitializeComponent();

			if (type == DNP3ObjectType.AnalogInput)
			{
				dnp3PointsSelectionViewModel = new AnalogInputSelectionViewModel(ref dnp3Config, type);
				dataGrid_Selected = new AnalogInputDataGrid(dnp3PointsSelectionViewModel);
			}
			else
			{
				dnp3PointsSelectionViewModel = new DNP3PointsSelectionViewModel(ref dnp3Config, type);
                dataGrid_Selected = new PointDataGrid(dnp3PointsSelectionViewModel);
			}

			// The view model checks input validity by calling back into the grid, which owns the
			// cell editors.
			dnp3PointsSelectionViewModel.AreInputsValid = () => dataGrid_Selected.AreInputsValid();
			scrollViewer_Selected.Content = dataGrid_Selected;
			// The grid is created in code, so the shared DataGridStyle is fetched from the
			// resource dictionary by hand.
			var dictionary = new ResourceDictionary { Source = new Uri(@"pack://application:,,,/Components/Base/View/ViewResources.xaml") };
			dataGrid_Selected.Style = (Style)dictionary["DataGridStyle"];
			
			dataGrid_Selected.SelectionChanged += dataGrid_Selected_SelectionChanged;

			dnp3PointsSelectionViewModel.EditStarted += RaiseEditStarted;
			dnp3PointsSelectionViewModel.EditEnded += RaiseEditEnded;
			dnp3PointsSelectionViewModel.CloseRequested += RaiseClosed;
			DataContext = dnp3PointsSelectionViewModel;

			// This must be set before Load, which passes dataPoints to the view model.
			dataPoints = dataPointList;
			Load();
		}

		public void Load()
		{
            // The indexes assume the columns run address, class 1, class 2, class 3, so headers
            // "Class1" to "Class3" come from one resource plus a digit.
            dataGrid_Unselected.Columns[0].Header = Components.LanguageResources.Properties.Resources.Attribute_Address;
            dataGrid_Selected.Columns[0].Header = Components.LanguageResources.Properties.Resources.Attribute_Address;
			dataGrid_Selected.Columns[1].Header = Components.LanguageResources.Properties.Resources.Class + "1";
			dataGrid_Selected.Columns[2].Header = Components.LanguageResources.Properties.Resources.Class + "2";
			dataGrid_Selected.Columns[3].Header = Components.LanguageResources.Properties.Resources.Class + "3";

			dnp3PointsSelectionViewModel.Load(dataPoints);
		}

		private void Textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
			var textbox = sender as TextBox;

            // If "ab" was accepted and the user types "ab<", the text goes back to "ab" with the
            // caret at the end. A box with no stored text is cleared instead.
            Regex regex = new Regex("[<,>]");
            if (!string.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text))
            {
				textbox.Text = previousText.ContainsKey(textbox.Name) ? previousText[textbox.Name] : "";
				textbox.SelectionStart = textbox.Text.Length;
				e.Handled = true;
			}
            else
            {
				previousText[textbox.Name] = textbox.Text;
            }
		}

        
        #region EventHandlers

        private void Button_SelectClick(object sender, RoutedEventArgs e)
        {
			List<PointViewModel> pointModels = dataGrid_Unselected.SelectedItems.Cast<PointViewModel>().ToList();
			dnp3PointsSelectionViewModel.SetState(true, pointModels);
		}

        private void Button_UnselectClick(object sender, RoutedEventArgs e)
        {
			List<PointViewModel> pointModels = dataGrid_Selected.SelectedItems.Cast<PointViewModel>().ToList();
			// The class masks are reset before the points return to the unselected side.
			pointModels.ForEach(pointModel => pointModel.ResetClassMask());
			dnp3PointsSelectionViewModel.SetState(false, pointModels);
		}

		private void RaiseEditStarted(object sender, EventArgs e)
		{
			// Both events start with an empty delegate, so the null check only matters if every
			// handler has been removed.
			if (EditStarted != null)
			{
				EditStarted(this, new EventArgs());
			}
		}

		private void RaiseEditEnded(object sender, EventArgs e)
		{
			if (EditEnded != null)
			{
				EditEnded(this, new EventArgs());
			}
		}

		private void RaiseClosed(object sender, ParameterEventArgs e)
		{
			// Both grid selections are cleared before the window closes.
			dataGrid_Selected.SelectedItems.Clear();
			dataGrid_Unselected.SelectedItems.Clear();
			Close();
		}

		private void DockPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Focus entering the panel counts as the start of an edit, so OK and Cancel are
			// enabled here.
			button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
			RaiseEditStarted(sender, e);
		}

        private void dataGrid_Selected_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			// The delete button stays enabled only while at least one row in the selected grid is
			// highlighted.
			if (dataGrid_Selected.SelectedItems.Count > 0)
            {
				dnp3PointsSelectionViewModel.IsDeleteButtonEnabled = true;
			}
            else
            {
				dnp3PointsSelectionViewModel.IsDeleteButtonEnabled = false;
			}
		}

		#endregion
	}
}
