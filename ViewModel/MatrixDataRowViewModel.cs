/*
 * Binds one matrix row, a row header view model plus one cell view model per model cell, and
 * rebuilds a MatrixDataRow from them in GetRow. The parameterless constructor leaves RowHeader and
 * Cells null.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class MatrixDataRowViewModel : ViewModelBase
    {
        private MatrixRowHeaderViewModel rowHeader;
        private ObservableCollection<MatrixDataCellViewModel> data;

        public ObservableCollection<MatrixDataCellViewModel> Cells
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }
        public MatrixRowHeaderViewModel RowHeader
        {
            get
            {
                return rowHeader;
            }
            set
            {
                rowHeader = value;
                RaisePropertyChanged("RowHeader");
            }
        }

        public MatrixDataRowViewModel()
        {
            //empty
        }

        public MatrixDataRowViewModel(MatrixDataRow row, List<MatrixColumnHeaderViewModel> columns, bool isLastRow, bool isLastGroup)
        {
            RowHeader = new MatrixRowHeaderViewModel(row.RowHeader, isLastGroup);

            Cells = new ObservableCollection<MatrixDataCellViewModel>();
            for (int i = 0; i < row.Row.Count; i++)
            {
                // Every cell in the row gets the same isLastRow flag, while isLastGroup goes only
                // to the header.
                MatrixDataCellViewModel cell = new MatrixDataCellViewModel(row.Row[i], isLastRow);
                Cells.Add(cell);
            }
        }

        public MatrixDataRow GetRow()
        {
            MatrixDataRow row = new MatrixDataRow
            { RowHeader = RowHeader.Value, Row = Cells.Select(t => t.Value).ToList() };

            return row;
        }
    }
}
