/*
 * Turns the rows of one data-grid group into a single summary row for the group header. It
 * flattens the group's items into matrix rows, merges each cell column into one status, copies the
 * header from the first row, and blanks FunctionName or Function where the rows disagree. Any
 * value that is not a read-only observable collection yields an empty collection.
 */
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Collections.ObjectModel;

namespace DR60Configurator.View
{
    public class MatrixGroupHeaderConverter : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ReadOnlyObservableCollection<object> rows = value as ReadOnlyObservableCollection<object>;
            if (rows != null)
            {
                MatrixDataRowViewModel matrixDataRowViewModel = new MatrixDataRowViewModel { Cells = new ObservableCollection<MatrixDataCellViewModel>() };
                // Nested groups are flattened, so rows from every sub-group count.
                ObservableCollection<MatrixDataRowViewModel> items = Utility.GetItems<MatrixDataRowViewModel>(rows);
                if (items != null && items.Count > 0)
                {
                    // Uses the first row's cell count and relies on every row having at least that
                    // many cells.
                    for (int j = 0; j < items[0].Cells.Count; j++)
                    {
                        // Any Unchecked cell makes the column Unchecked; otherwise any Mixed makes
                        // it Mixed; otherwise CheckedAll. For a column holding CheckedAll, Mixed,
                        // CheckedAll the result is Mixed.
                        int iUncheckedCnt = items.Count(t => t.Cells[j].Value == MatrixStatus.Unchecked);
                        int iMixedCnt = items.Count(t => t.Cells[j].Value == MatrixStatus.Mixed);
                        matrixDataRowViewModel.Cells.Add(new MatrixDataCellViewModel(iUncheckedCnt > 0 ? MatrixStatus.Unchecked : (iMixedCnt > 0 ? MatrixStatus.Mixed : MatrixStatus.CheckedAll), items[0].RowHeader.IsLastGroup));
                    }


                    matrixDataRowViewModel.RowHeader = new MatrixRowHeaderViewModel( new MatrixRowHeader(){
                            Caption1 = items[0].RowHeader.Caption1,
                            Caption2 = items[0].RowHeader.Caption2,
                            Caption3 = items[0].RowHeader.Caption3,
                            Description=items[0].RowHeader.Description,
                            CanSetType=items[0].RowHeader.CanSetType, 
                            Type=items[0].RowHeader.Type, 
                            ItemName=items[0].RowHeader.ItemName, 
                            GroupName=items[0].RowHeader.GroupName, 
                            FunctionName=items[0].RowHeader.FunctionName,
                            Function=items[0].RowHeader.Function
                        },items[0].RowHeader.IsLastGroup);
                    // If the rows name more than one function, the header shows none; two distinct
                    // FunctionName values give a count of 2 and an empty name.
                    int cnt = items.Select(t => t.RowHeader.FunctionName).Distinct().Count();
                    if ( cnt>1)
                    {
                        matrixDataRowViewModel.RowHeader.FunctionName = string.Empty;
                    }
                    cnt = items.Select(t => t.RowHeader.Function).Distinct().Count();
                    if (cnt > 1)
                    {
                        matrixDataRowViewModel.RowHeader.Function = string.Empty;
                    }
                }
                // When there are no rows, the single row returned has no cells and no RowHeader
                // set here.
                return new ObservableCollection<MatrixDataRowViewModel> { matrixDataRowViewModel };
            }

            return new ObservableCollection<MatrixDataRowViewModel>();
        }

        /// <summary>
        /// Only one-way conversion is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
