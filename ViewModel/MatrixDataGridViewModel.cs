/*
 * Turns a MatrixDataGrid model into collections of header and row view models for binding, and
 * builds a model grid back from them. The constructor creates the column view models first and
 * then one row view model per model row. Each row is told whether it is the last row and whether
 * it matches the last row's group.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class MatrixDataGridViewModel : ViewModelBase
    {
        private ObservableCollection<MatrixDataRowViewModel> data;
        private ObservableCollection<MatrixColumnHeaderViewModel> columnHeaders;

        public ObservableCollection<MatrixDataRowViewModel> Rows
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
        public ObservableCollection<MatrixColumnHeaderViewModel> ColumnHeaders
        {
            get
            {
                return columnHeaders;
            }
            set
            {
                columnHeaders = value;
                RaisePropertyChanged("ColumnHeaders");
            }
        }

        public MatrixDataGridViewModel(MatrixDataGrid grid)
        {
            ColumnHeaders = new ObservableCollection<MatrixColumnHeaderViewModel>();
            // One view model per model header, added in the model's order.
            foreach (MatrixColumnHeaderViewModel colHeaderVM in grid.ColumnHeaders.Select((MatrixColumnHeader h) => { return new MatrixColumnHeaderViewModel(h); }))
            {
                ColumnHeaders.Add(colHeaderVM);
            }

            Rows = new ObservableCollection<MatrixDataRowViewModel>();

            // isLastRow is true only for the row at the final index. isLastGroup is true for every
            // row whose group, function and item names all equal the last row's. With three rows,
            // row 2 is always both, and row 0 is also isLastGroup if its three names match row
            // 2's. An empty grid never evaluates the lambda, so grid.Rows[Count - 1] is not
            // reached.
            foreach (MatrixDataRowViewModel rowVM in grid.Rows.Select(r => new MatrixDataRowViewModel(r, ColumnHeaders.ToList(), grid.Rows.IndexOf(r) == grid.Rows.Count - 1, r.RowHeader.GroupName == grid.Rows[grid.Rows.Count - 1].RowHeader.GroupName && r.RowHeader.FunctionName == grid.Rows[grid.Rows.Count - 1].RowHeader.FunctionName && r.RowHeader.ItemName == grid.Rows[grid.Rows.Count - 1].RowHeader.ItemName)))
            {
                Rows.Add(rowVM);
            }
        }

        public MatrixDataGrid GetGrid()
        {
            // Collects only the wrapped model objects. Column state held in view-model fields,
            // such as HasTimerCfg, is not part of the returned grid.
            MatrixDataGrid grid = new MatrixDataGrid
            {
                ColumnHeaders = ColumnHeaders.Select(t => t.Value).ToList(),
                Rows = Rows.Select(t => t.GetRow()).ToList()
            };
            return grid;
        }
    }
}
