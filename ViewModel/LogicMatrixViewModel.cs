/*
 * Drives the editing screen for a matrix of rows and column headers whose cells hold MatrixStatus
 * values. The constructor backs up the active structured text configuration. LoadMatrix then
 * builds the grid from LogicMatrix.Load. Hover commands highlight the cells between a cell and its
 * row and column headers, and LastItem remembers that cell so the next hover or leave can clear
 * the highlight. A double-click toggles a cell and refreshes that column's timer state and tool
 * tip. OkClick saves through LogicMatrix.Save, and CancelClick calls Restore after the user
 * confirms.
 */
using Commands;
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DR60Configurator.ViewModel
{
    public class LogicMatrixViewModel : ControlViewModelBase
    {
        /// <summary>
        /// The cell most recently highlighted by CellMouseOver, which CellMouseLeave uses to undo
        /// that highlight; LoadMatrix resets it so coordinates from a replaced grid are never used.
        /// </summary>
        private DataGridCellObject LastItem { get; set; }
        private DataGridCellObject ColumnHeaderContextMenu { get; set; }

        public string Title { get => Util.Properties.Resources.Logic_Matrix; }

        /// <summary>
        /// Empty when DataGrid is null or both collections have items; otherwise the message names
        /// what is missing, e.g. zero rows and three column headers gives No_input_available.
        /// </summary>
        public string Message
        {
            get
            {
                string message = string.Empty;
                if (DataGrid != null)
                {
                    if (DataGrid.Rows.Count == 0 && DataGrid.ColumnHeaders.Count == 0)
                    {
                        message = Util.Properties.Resources.No_input_and_output_available;
                    }
                    else if (DataGrid.Rows.Count == 0)
                    {
                        message = Util.Properties.Resources.No_input_available;
                    }
                    else if (DataGrid.ColumnHeaders.Count == 0)
                    {
                        message = Util.Properties.Resources.No_output_available;
                    }
                }

                return message;
            }
        }

        private ICommand gridDoubleClickCommand;

        public ICommand GridDoubleClickCommand
        {
            get
            {
                // Each command is built on first access and cached, so every binding gets the same
                // instance.
                return gridDoubleClickCommand ?? (gridDoubleClickCommand = new DelegateCommand<DataGridCellObject>(GridDoubleClick, CanGridDoubleClick));
            }
        }

        private ICommand gridCellOverCommand;

        public ICommand GridCellOverCommand
        {
            get
            {
                return gridCellOverCommand ?? (gridCellOverCommand = new DelegateCommand<DataGridCellObject>(CellMouseOver, CanCellMouseOver));
            }
        }

        private ICommand gridMouseLeaveCommand;

        public ICommand GridMouseLeaveCommand
        {
            get
            {
                // The command parameter is ignored; the leave action works only from LastItem.
                return gridMouseLeaveCommand ?? (gridMouseLeaveCommand = new RelayCommand(param => CellMouseLeave(), param => CanCellMouseLeave()));
            }
        }

        /// <summary>
        /// A new dictionary is built on every read, mapping fixed keys to localized captions; the
        /// key "OTHER" is shown with the Direct caption.
        /// </summary>
        public Dictionary<string, string> TypesItemSource => new Dictionary<string, string>
        {
            { "RISE", Util.Properties.Resources.Rise }, { "FALL", Util.Properties.Resources.Fall },
            { "BOTH", Util.Properties.Resources.Both }, { "OTHER", Util.Properties.Resources.Direct }
        };

        private MatrixDataGridViewModel dataGrid;

        public MatrixDataGridViewModel DataGrid
        {
            get { return dataGrid; }
            set
            {
                dataGrid = value;
                RaisePropertyChanged("DataGrid");
            }
        }

        /// <summary>
        /// CancelClick pairs its Restore call with the backup taken here, so the view model must be
        /// created before any edit.
        /// </summary>
        public LogicMatrixViewModel()
        {
            Parameters.ActiveStructuredTextConfiguration.Backup();
        }

        public void LoadMatrix()
        {
            // The hover state is cleared because its row and column indexes belong to the grid
            // being replaced.
            MatrixDataGrid dataGrid = LogicMatrix.Load();
            DataGrid = new MatrixDataGridViewModel(dataGrid);
            LastItem = null;
            ColumnHeaderContextMenu = null;
            RaisePropertyChanged("Message");
        }

        /// <summary>
        /// Builds a single summary row from every row in the group whose function name and function
        /// match, where an empty filter matches any value. Each column is ON if any matching row is
        /// ON, else DISABLED if any is DISABLED, else OFF; e.g. OFF, DISABLED, ON gives ON, and
        /// OFF, DISABLED gives DISABLED.
        /// </summary>
        public List<MatrixDataRowViewModel> LoadItemDetails(string groupName, string functionName, string function)
        {
            MatrixDataRow item = new MatrixDataRow { Row = new List<MatrixStatus>() };

            if (DataGrid.Rows != null && DataGrid.Rows.Count > 0)
            {
                List<MatrixDataRowViewModel> rows = DataGrid.Rows.Where(t => 
                t.RowHeader.GroupName == groupName
                && (string.IsNullOrEmpty(functionName) || t.RowHeader.FunctionName == functionName) 
                && (string.IsNullOrEmpty(function) || t.RowHeader.Function == function)
                ).ToList();

                foreach (var column in DataGrid.ColumnHeaders)
                {
                    // The column's position in ColumnHeaders is the index into each row's Cells.
                    int countOn = rows.Count(t => t.Cells[DataGrid.ColumnHeaders.IndexOf(column)].Value == MatrixStatus.ON);
                    int countDisabled = rows.Count(t => t.Cells[DataGrid.ColumnHeaders.IndexOf(column)].Value == MatrixStatus.DISABLED);

                    item.Row.Add(countOn > 0 ? MatrixStatus.ON : countDisabled > 0 ? MatrixStatus.DISABLED : MatrixStatus.OFF);
                }

                if (rows.Count > 0)
                {
                    // The header is copied from the first matching row, or left empty if no row
                    // matched.
                    item.RowHeader = new MatrixRowHeader
                    {
                        Caption1 = rows[0].RowHeader.Caption1,
                        Caption2 = rows[0].RowHeader.Caption2,
                        Caption3 = rows[0].RowHeader.Caption3,
                        Description = rows[0].RowHeader.Description,
                        ItemName = rows[0].RowHeader.ItemName,
                        GroupName = rows[0].RowHeader.GroupName,
                        FunctionName = rows[0].RowHeader.FunctionName,
                        Function = rows[0].RowHeader.Function
                    };
                }
                else
                    item.RowHeader = new MatrixRowHeader();

                // A field on which the matching rows disagree is blanked; e.g. two rows with
                // different function names give an empty FunctionName.
                int count = rows.Select(t => t.RowHeader.FunctionName).Distinct().Count();
                if (count > 1)
                    item.RowHeader.FunctionName = string.Empty;

                count = rows.Select(t => t.RowHeader.Function).Distinct().Count();
                if (count > 1)
                    item.RowHeader.Function = string.Empty;
            }

            // True only when all three arguments exactly equal the last grid row's header values,
            // so an empty filter does not match a last row whose value is non-empty.
            bool isLineSelected = groupName == DataGrid.Rows[DataGrid.Rows.Count - 1].RowHeader.GroupName
                                && functionName == DataGrid.Rows[DataGrid.Rows.Count - 1].RowHeader.FunctionName
                                && function == DataGrid.Rows[DataGrid.Rows.Count - 1].RowHeader.Function;
            return new List<MatrixDataRowViewModel> { new MatrixDataRowViewModel(item, DataGrid.ColumnHeaders.ToList(), isLineSelected, isLineSelected) };
        }

        #region Command

        /// <summary>
        /// A cell can be clicked or hovered only if it is not a group header, its column is not
        /// disabled, and the column caption is not "RFLO".
        /// </summary>
        private bool CanClick(DataGridCellObject item)
        {
            if (item == null || item.IsGroupHeader || DataGrid.ColumnHeaders[item.Column].IsDisabled || DataGrid.ColumnHeaders[item.Column].Caption == "RFLO")
            {
                return false;
            }

            return true;
        }

        private bool CanGridDoubleClick(DataGridCellObject item)
        {
            return CanClick(item);
        }

        /// <summary>
        /// For a normal cell, highlights the column header and the row header. It also lights the
        /// row's cells from column 0 up to the cell and the column's cells from row 0 down to the
        /// cell, tracing lines back to both headers.
        /// </summary>
        private void CellMouseOver(DataGridCellObject item)
        {
            if (!DataGrid.ColumnHeaders[item.Column].IsDisabled)
            {
                DataGrid.ColumnHeaders[item.Column].IsHighlight = true;

                // For a group header, the first group row is lit up to the column, and the grid
                // column is lit above the group's first row.
                if (item.IsGroupHeader)
                {
                    for (int i = 0; i <= item.Column; i++)
                        ((MatrixDataRowViewModel)item.Groups[0]).Cells[i].IsHighlight = true;

                    int index = GetIndexOfGroup(item);

                    for (int i = 0; i < index; i++)
                        DataGrid.Rows[i].Cells[item.Column].IsHighlight = true;
                }
                else
                {
                    DataGrid.Rows[item.Row].RowHeader.IsHighlight = true;

                    for (int i = 0; i <= item.Column; i++)
                        DataGrid.Rows[item.Row].Cells[i].IsHighlight = true;

                    for (int i = 0; i <= item.Row; i++)
                        DataGrid.Rows[i].Cells[item.Column].IsHighlight = true;
                }

                // Every row in the cell's group is also lit in this column.
                foreach (MatrixDataRowViewModel row in item.Groups)
                    row.Cells[item.Column].IsHighlight = true;

                LastItem = item;
            }
        }

        /// <summary>
        /// The previous highlight is cleared before the eligibility check, so hovering a cell that
        /// returns false still removes the old highlight.
        /// </summary>
        private bool CanCellMouseOver(DataGridCellObject item)
        {
            if (CanCellMouseLeave())
            {
                CellMouseLeave();
            }

            return CanClick(item);
        }

        /// <summary>
        /// Undoes CellMouseOver for LastItem and must run only when LastItem is set. For a normal
        /// cell it clears the whole row and the whole column, which covers every cell that was lit.
        /// LastItem is not reset, so later calls clear the same cells again.
        /// </summary>
        private void CellMouseLeave()
        {
            DataGrid.ColumnHeaders[LastItem.Column].IsHighlight = false;

            if (LastItem.IsGroupHeader)
            {
                for (int i = 0; i <= LastItem.Column; i++)
                    ((MatrixDataRowViewModel)LastItem.Groups[0]).Cells[i].IsHighlight = false;

                int index = GetIndexOfGroup(LastItem);

                for (int i = 0; i < index; i++)
                    DataGrid.Rows[i].Cells[LastItem.Column].IsHighlight = false;
            }
            else
            {
                DataGrid.Rows[LastItem.Row].RowHeader.IsHighlight = false;

                foreach (MatrixColumnHeaderViewModel item in DataGrid.ColumnHeaders)
                    DataGrid.Rows[LastItem.Row].Cells[DataGrid.ColumnHeaders.IndexOf(item)].IsHighlight = false;

                foreach (MatrixDataRowViewModel row in DataGrid.Rows)
                    row.Cells[LastItem.Column].IsHighlight = false;
            }

            foreach (MatrixDataRowViewModel item in LastItem.Groups)
                item.Cells[LastItem.Column].IsHighlight = false;
        }

        private bool CanCellMouseLeave()
        {
            return LastItem != null;
        }

        /// <summary>
        /// Toggles the cell, then rebuilds the model grid to count the rows that are ON in the
        /// column whose Index equals the clicked column. If that count is zero, CanConfigureTimer
        /// becomes false. Turning the only ON cell in a column OFF therefore makes ConfigureToolTip
        /// drop that column's timer.
        /// </summary>
        private void GridDoubleClick(DataGridCellObject item)
        {
            DataGrid.Rows[item.Row].Cells[item.Column].ChangeStatus();
            MatrixDataGrid grid = DataGrid.GetGrid();
            MatrixColumnHeader column = grid.ColumnHeaders.ToList().Find(o => o.Index == item.Column);
            List<MatrixRowHeader> rows = grid.Rows.Where(line => line.Row[grid.ColumnHeaders.IndexOf(column)] == MatrixStatus.ON).Select(line => line.RowHeader).ToList();
            MatrixColumnHeaderViewModel viewModelColumn = DataGrid.ColumnHeaders.ToList().Find(o => o.ItemName == column.ItemName);
            viewModelColumn.CanConfigureTimer = rows.Count > 0;
            ConfigureToolTip(viewModelColumn);
            RaiseEditStarted();
        }

        /// <summary>
        /// Returns the index of the first row that matches the cell's group, function name and
        /// function. If none matches, it returns the group's last row, and if the group has no
        /// rows, Rows.Count. E.g. when group rows sit at 4 to 6 with no exact match, the result is
        /// 6.
        /// </summary>
        private int GetIndexOfGroup(DataGridCellObject item)
        {
            MatrixDataRowViewModel newItem = DataGrid.Rows.FirstOrDefault(t => t.RowHeader.GroupName == item.Group && t.RowHeader.FunctionName == item.FunctionName && t.RowHeader.Function == item.Function);

            if (newItem == null)
            {
                List<MatrixDataRowViewModel> rows = DataGrid.Rows.Where(t => t.RowHeader.GroupName == item.Group).ToList();
                if (rows.Count > 0)
                    newItem = rows[rows.Count - 1];
            }

            int index = DataGrid.Rows.Count;

            if (newItem != null)
                index = DataGrid.Rows.IndexOf(newItem);

            return index;
        }

        /// <summary>
        /// If saving fails, an error is shown and the edit stays open; MustSave is set only after a
        /// successful save when HasDifference is true.
        /// </summary>
        protected override void OkClick()
        {
            if (!LogicMatrix.Save(DataGrid.GetGrid()))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Error_saving_Matrix_data);
                return;
            }

            if (Parameters.ActiveStructuredTextConfiguration.HasDifference())
            {
                Parameters.MustSave = true;
            }

            RaiseEditEnded();
        }

        protected override void CancelClick()
        {
            // Any answer other than Yes leaves the edit open and the configuration untouched.
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Util.Properties.Resources.Cancel_Edition, false) == MessageBoxResult.Yes)
            {
                Parameters.ActiveStructuredTextConfiguration.Restore();
                RaiseEditEnded();
            }
        }

        #endregion Command

        #region Timers

        /// <summary>
        /// Refreshes the tool tip of the column whose ItemName equals output, using that column's
        /// current CanConfigureTimer value.
        /// </summary>
        public void UpdateTimer(string output)
        {
            MatrixColumnHeaderViewModel viewModelColumn = dataGrid.ColumnHeaders.ToList().Find(o => o.ItemName == output);
            ConfigureToolTip(viewModelColumn);
        }

        /// <summary>
        /// Columns that allow a timer get HasTimerCfg from the Timers dictionary and a tool tip for
        /// the stored timer or for none. Columns that do not allow one get the disabled tool tip
        /// and lose any stored timer entry.
        /// </summary>
        private void ConfigureToolTip(MatrixColumnHeaderViewModel column)
        {
            if (column.CanConfigureTimer)
            {
                column.HasTimerCfg = Parameters.ActiveStructuredTextConfiguration.Timers.ContainsKey(column.ItemName);
                TimerObject timer = null;
                if (column.HasTimerCfg)
                    timer = Parameters.ActiveStructuredTextConfiguration.Timers[column.ItemName];
                column.ToolTipTimer = LogicMatrix.GetToolTipTimer(true, timer);
            }
            else
            {
                column.ToolTipTimer = LogicMatrix.GetToolTipTimer(false, null);
                if (Parameters.ActiveStructuredTextConfiguration.Timers.ContainsKey(column.ItemName))
                    Parameters.ActiveStructuredTextConfiguration.Timers.Remove(column.ItemName);
            }
        }

        #endregion Timers
    }
}
