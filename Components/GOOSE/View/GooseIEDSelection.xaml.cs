/*
 * Shows the given IED names in a modal dialog and keeps the user's choice in a
 * GooseIEDSelectionViewModel, which is also the window's data context. OK and Cancel each pass the
 * click to the view model and then close the window. The caller reads SelectedIeds after
 * ShowDialog returns.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using IEC61850.SCL;
using Components.GOOSE.ViewModel;
using Components.GOOSE.Model;

namespace Components.GOOSE.View
{
    /// <summary>
    /// Interaction logic for GooseIEDSelection.xaml
    /// </summary>
    public partial class IEDSelection : Window
    {
        #region Members

        private GooseIEDSelectionViewModel iedViewModel;

        /// <summary>
        /// Reads the view model's list on every access, so it reflects whatever OkClick or
        /// ClearSelected left in it.
        /// </summary>
        public List<string> SelectedIeds => iedViewModel.selectedIEDs;

        #endregion Members

        #region Methods

        public IEDSelection(List<string> iednames)
        {
            InitializeComponent();

            iedViewModel = new GooseIEDSelectionViewModel(iednames);

            DataContext = iedViewModel;

        }

        #endregion Methods

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            iedViewModel.OkClick();

            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            iedViewModel.ClearSelected();

            Close();
        }
    }
}
