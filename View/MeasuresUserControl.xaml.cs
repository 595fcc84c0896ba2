using Components.Base.ViewModel;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for MeasuresUserControl.xaml: the thresholds of one measures type.
    /// </summary>
    public partial class MeasuresUserControl : UserControl
    {
        public MeasuresViewModel measuresViewModel;

        public MeasuresType MeasuresType { get; set; }

        public List<ThresholdObject> MeasuresList { get; set; }

        public event EventHandler<ParameterEventArgs> EditStatusChanged = delegate { };

        public event EventHandler<ParameterEventArgs> UpdateList = delegate { };

        public MeasuresUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the view model from MeasuresList; the grid's value columns come from the view model.
        /// Its thresholds are handed over at once, so the thresholds view model holds every type.
        /// </summary>
        public void Load()
        {
            while (dataGrid_Measures.Columns.Count > 1)
            {
                dataGrid_Measures.Columns.RemoveAt(1);
            }
            measuresViewModel = new MeasuresViewModel(MeasuresType, dataGrid_Measures, MeasuresList);
            measuresViewModel.InitUI();
            dataGrid_Measures.DataContext = measuresViewModel;
            UpdateList(this, new ParameterEventArgs(MeasuresType, measuresViewModel.GetList()));
            measuresViewModel.UpdateListRequested += OnUpdateListRequested;
        }

        /// <summary>
        /// The thresholds view model of the enclosing control is inherited here.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ThresholdsViewModel thresholdsViewModel = e.NewValue as ThresholdsViewModel;
            if (thresholdsViewModel != null)
            {
                MeasuresList = thresholdsViewModel.ThresholdList;
                Load();
            }
        }

        private void OnUpdateListRequested(object sender, ParameterEventArgs e)
        {
            EditStatusChanged(this, new ParameterEventArgs(true));
            UpdateList(this, e);
        }

        private void button_Add_Click(object sender, RoutedEventArgs e)
        {
            measuresViewModel.AddNewRow();
        }

        /// <summary>
        /// The grid's Delete command removes the selected rows through the view model.
        /// </summary>
        private void dataGrid_Measures_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DataGrid.DeleteCommand)
            {
                measuresViewModel.RemoveThresholds(dataGrid_Measures.SelectedItems);
                e.Handled = true;
            }
        }
    }
}
