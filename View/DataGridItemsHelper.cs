/*
 * Attached properties that connect DataGrid mouse and menu events to view-model commands, build
 * matrix columns from header view-models, and keep group headers aligned during horizontal
 * scrolling. Each command property's change callback moves the matching static event handler from
 * the old value to the new one. At event time, the handler reads the command back from the sender,
 * walks the visual tree from the event's original source, and packs what it finds into a
 * DataGridCellObject. BindableColumns rebuilds the column set from a header collection.
 * ChangeGroupScroll hooks ScrollChanged so that AdjustScroll can shift group toggles and nested
 * grids by the horizontal offset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System.Windows.Data;
using System.Windows.Input;

namespace DR60Configurator.View
{
    public class DataGridItemsHelper
    {               
        /// <summary>
        /// Setting a non-null command subscribes ContextMenuOpening on the target. The handler is
        /// unhooked when the value is replaced or cleared.
        /// </summary>
        public static readonly DependencyProperty ContextMenuCommandProperty =
            DependencyProperty.RegisterAttached("ContextMenuCommand", typeof(ICommand),
            typeof(DataGridItemsHelper), new UIPropertyMetadata(null, OnContextMenuCommandChanged));        
        /// <summary>
        /// Non-null values subscribe MouseDoubleClick. The handler reports either the clicked cell
        /// or the clicked row header.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("DoubleClickCommand", typeof(ICommand),
            typeof(DataGridItemsHelper), new UIPropertyMetadata(null, OnDoubleClickCommandChanged));
        /// <summary>
        /// Non-null values subscribe MouseMove, so the command runs on every pointer movement over
        /// the control.
        /// </summary>
        public static readonly DependencyProperty MouseOverCommandProperty =
            DependencyProperty.RegisterAttached("MouseOverCommand", typeof(ICommand),
            typeof(DataGridItemsHelper), new UIPropertyMetadata(null, OnMouseOverCommandChanged));
        /// <summary>
        /// Non-null values subscribe MouseLeave. The command is executed with a null parameter.
        /// </summary>
        public static readonly DependencyProperty MouseLeaveCommandProperty =
            DependencyProperty.RegisterAttached("MouseLeaveCommand", typeof(ICommand),
            typeof(DataGridItemsHelper), new UIPropertyMetadata(null, OnMouseLeaveCommandChanged));
        /// <summary>
        /// Registered without an explicit default, so the value starts as false and no scroll
        /// handler is attached until it is set to true.
        /// </summary>
        public static readonly DependencyProperty ChangeGroupScrollProperty =
            DependencyProperty.RegisterAttached("ChangeGroupScroll", typeof(bool),
            typeof(DataGridItemsHelper), new PropertyMetadata(ChangeGroupScrollPropertyChanged));
        
        /// <summary>
        /// Replacing this collection rebuilds every column of the DataGrid it is attached to.
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty =
        DependencyProperty.RegisterAttached("BindableColumns",
            typeof(ObservableCollection<MatrixColumnHeaderViewModel>),
            typeof(DataGridItemsHelper),
            new UIPropertyMetadata(null,new PropertyChangedCallback(BindableColumnsPropertyChanged)));

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<MatrixColumnHeaderViewModel> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }

        public static ObservableCollection<MatrixColumnHeaderViewModel> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<MatrixColumnHeaderViewModel>)element.GetValue(BindableColumnsProperty);
        }



        public static ICommand GetContextMenuCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ContextMenuCommandProperty);
        }

        public static void SetContextMenuCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ContextMenuCommandProperty, value);
        }              
        public static ICommand GetDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DoubleClickCommandProperty);
        }

        public static void SetDoubleClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DoubleClickCommandProperty, value);
        }
        public static ICommand GetMouseOverCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseOverCommandProperty);
        }

        public static void SetMouseOverCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseOverCommandProperty, value);
        }
        public static ICommand GetMouseLeaveCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseLeaveCommandProperty);
        }

        public static void SetMouseLeaveCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseLeaveCommandProperty, value);
        }
        
        /// <summary>
        /// The accessors take a DataGrid, and the change callback casts the sender to DataGrid, so
        /// this property is meant only for DataGrid elements.
        /// </summary>
        public static bool GetChangeGroupScroll(DataGrid element)
        {
            return (bool)element.GetValue(ChangeGroupScrollProperty);
        }

        public static void SetChangeGroupScroll(DataGrid element, bool value)
        {
            element.SetValue(ChangeGroupScrollProperty, value);
        }
        
        /// <summary>
        /// Columns are cleared before the null check, so setting null leaves the grid with no
        /// columns. Only a new collection triggers this method; adding to or removing from the same
        /// ObservableCollection later does not rebuild the columns.
        /// </summary>
        private static void BindableColumnsPropertyChanged(DependencyObject source,
        DependencyPropertyChangedEventArgs e)
        {
            // The cast result is used without a null check, so the property must be attached to a
            // DataGrid.
            DataGrid dataGrid = source as DataGrid;
            var list = e.NewValue as ObservableCollection<MatrixColumnHeaderViewModel>;
            dataGrid.Columns.Clear();

            if (list == null)
                return;



            // Each column is bound one-way to the row's Cells entry at the header's position. For
            // example, the third header binds to Cells[2]. IndexOf returns the first match, so a
            // header object listed twice binds both columns to the same index.
            foreach (var header in list)
            {
                // The header view-model itself becomes the column header. The column template is
                // resolved by the key CustomTemplate from the cell's resources when a cell is
                // generated.
                dataGrid.Columns.Add(new CustomBoundColumn()
                {
                    Header = header,
                    Binding = new Binding(string.Format("Cells[{0}]", list.IndexOf(header))) { Mode = BindingMode.OneWay },
                    TemplateName="CustomTemplate"
                });
            }
        }

        /// <summary>
        /// Removing the old subscription before adding the new one keeps exactly one subscription
        /// when one command replaces another, because both steps use the same static handler. The
        /// sender must be an ItemsControl.
        /// </summary>
        private static void OnContextMenuCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                ((ItemsControl)sender).ContextMenuOpening -= OnContextMenuOpen;

            if (e.NewValue != null)
                ((ItemsControl)sender).ContextMenuOpening += OnContextMenuOpen;
        }
        private static void OnDoubleClickCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                ((ItemsControl)sender).MouseDoubleClick -= OnMouseDoubleClick;

            if (e.NewValue != null)
                ((ItemsControl)sender).MouseDoubleClick += OnMouseDoubleClick;
        }

        private static void OnMouseOverCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                ((ItemsControl)sender).MouseMove -= OnMouseMove;

            if (e.NewValue != null)
                ((ItemsControl)sender).MouseMove += OnMouseMove;
        }

        private static void OnMouseLeaveCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                ((ItemsControl)sender).MouseLeave -= OnMouseLeave;

            if (e.NewValue != null)
                ((ItemsControl)sender).MouseLeave += OnMouseLeave;
        }
       
        /// <summary>
        /// RemoveHandler works with a fresh delegate because delegates to the same static method
        /// compare equal.
        /// </summary>
        private static void ChangeGroupScrollPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = (DataGrid)sender;
            if ((bool)e.NewValue)
            {
                grid.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
            }
            else
            {
                grid.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
            }
        }

        /// <summary>
        /// A right-click inside a column header of a DataGrid sends the column's display index and
        /// the current item of every nested DataGrid found under the grid. Any other right-click
        /// executes the command with null. The command is read without a null check because this
        /// handler is only attached while the property holds a command.
        /// </summary>
        private static void OnContextMenuOpen(object sender, ContextMenuEventArgs e)
        {
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            ICommand command = GetContextMenuCommand((DependencyObject)sender);
            DataGrid dg = sender as DataGrid;
            DataGridColumnHeader dgHeader = Utility.TryFindParent<DataGridColumnHeader>(originalSource);
            if (dg != null && dgHeader != null)
            {
                DataGridColumn col = dgHeader.Column;
                var childGroups = new List<DataGrid>();
                Utility.GetVisualChild<DataGrid>(dg, childGroups);
                
                // Groups keeps the order in which Utility.GetVisualChild fills childGroups.
                var items = childGroups.Select(group => group.Items.CurrentItem).ToList();
                DataGridCellObject data = new DataGridCellObject() { Column = col.DisplayIndex, Groups = items };
                if (command.CanExecute(data))
                {
                    command.Execute(data);
                }
            }
            else
            {               
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }        
        /// <summary>
        /// Clicks that fall outside every cell, row and row header are ignored. A click inside a
        /// cell reports the row's index in the sender's Items, the column's display index, and
        /// whether the nearest enclosing DataGrid is the one named grid_Group.
        /// </summary>
        private static void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            DataGridRow row = Utility.TryFindParent<DataGridRow>(dep);
            var rowHeader = Utility.TryFindParent<DataGridRowHeader>(dep);
            DataGridCell cell = Utility.TryFindParent<DataGridCell>(dep);

            if (cell == null && row == null && rowHeader == null)
                return;

            if (cell != null && row != null)
            {
                DataGridColumn col = cell.Column;
                DataGrid dg = sender as DataGrid;
                DataGrid parentGrid = Utility.TryFindParent<DataGrid>(dep);

                // The name grid_Group is matched exactly, so it must agree with the name given to
                // the group grid in the XAML.
                bool isGroupHeader = parentGrid != null && parentGrid.Name == "grid_Group";

                // ICommand handling
                ICommand command = GetDoubleClickCommand((DependencyObject)sender);
                // The row index comes from the sender grid's Items. If the row item is not in that
                // collection, IndexOf yields -1.
                MatrixDataRowViewModel matrixData = row.Item as MatrixDataRowViewModel;
                DataGridCellObject data = new DataGridCellObject() { 
                    Row = dg.Items.IndexOf(matrixData), 
                    Column = col.DisplayIndex,
                    IsGroupHeader = isGroupHeader
                };

                if (command.CanExecute(data))
                {
                    command.Execute(data);
                }                
            }

            // A row-header double click reports only the row index with IsHeader set. Column keeps
            // its default value.
            if(rowHeader != null)
            {
                // ICommand handling
                DataGrid dg = sender as DataGrid;
                ICommand command = GetDoubleClickCommand((DependencyObject)sender);
                MatrixDataRowViewModel matrixData = row.Item as MatrixDataRowViewModel;

                DataGridCellObject data = new DataGridCellObject()
                {
                    Row = dg.Items.IndexOf(matrixData),
                    IsHeader = true
                };

                if (command.CanExecute(data))
                {
                    command.Execute(data);
                }
            }

            
        }
        /// <summary>
        /// With no cell or row under the pointer, the command receives null. Otherwise it receives
        /// the hovered cell's position, the row's group and function identity, and the chain of
        /// group items above it.
        /// </summary>
        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            ICommand command = GetMouseOverCommand((DependencyObject)sender);

            if (command != null)
            {
                DependencyObject originalSource = (DependencyObject)e.OriginalSource;
                DataGridRow row = Utility.TryFindParent<DataGridRow>(originalSource);
                DataGridCell cell = Utility.TryFindParent<DataGridCell>(originalSource);

                if (cell == null || row == null)
                {
                    if (command.CanExecute(null))
                        command.Execute(null);
                }
                else
                {
                    DataGridColumn col = cell.Column;
                    DataGrid dg = sender as DataGrid;
                    DataGrid parentGrid = Utility.TryFindParent<DataGrid>(originalSource);

                    // The grid named grid_Group marks group header rows. Its current item is
                    // placed first in Groups.
                    bool isGroupHeader = parentGrid != null && parentGrid.Name == "grid_Group";

                    var items = new List<object>();
                    if(isGroupHeader)
                    {
                        items.Add(parentGrid.Items.CurrentItem);
                    }

                    var childGroups = new List<DataGrid>();
                    Utility.GetVisualChild<DataGrid>(dg, childGroups);
                    var matrixDataRow = row.Item as MatrixDataRowViewModel;

                    // Current items of nested grids are collected in visual order, stopping before
                    // the first grid whose current row matches the hovered row on GroupName,
                    // FunctionName and Function. For example, with nested grids A, B and C, where
                    // C's current row matches, Groups gets the current items of A and B.
                    foreach (DataGrid group in childGroups)
                    {
                        var groupRow = group.Items.CurrentItem as MatrixDataRowViewModel;
                        // A null current item skips the comparison by short-circuit, and null is
                        // then added to Groups.
                        if(group.Items.CurrentItem != null && groupRow.RowHeader.GroupName == matrixDataRow.RowHeader.GroupName && groupRow.RowHeader.FunctionName == matrixDataRow.RowHeader.FunctionName && groupRow.RowHeader.Function == matrixDataRow.RowHeader.Function)
                        {
                            break;
                        }
                        items.Add(group.Items.CurrentItem);
                    }
               
                    DataGridCellObject data = new DataGridCellObject()
                        {
                            Column = col.DisplayIndex,
                            Row = dg.Items.IndexOf(matrixDataRow), 
                            IsGroupHeader = isGroupHeader, 
                            Group = matrixDataRow.RowHeader.GroupName,
                            FunctionName = matrixDataRow.RowHeader.FunctionName,
                            Function = matrixDataRow.RowHeader.Function,
                            Groups = items
                    };
                    if (command.CanExecute(data))
                        command.Execute(data);
                }
            }
        }
        /// <summary>
        /// The null check allows this handler to run even when no command is set.
        /// </summary>
        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ICommand command = GetMouseLeaveCommand((DependencyObject)sender);
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
        
        /// <summary>
        /// Only horizontal changes on a grouping grid are acted on, and only when its first
        /// GroupStyle has a ContainerStyle. The absolute HorizontalOffset is passed on, not the
        /// size of the change.
        /// </summary>
        private static void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            DataGrid grid = (DataGrid)sender;
            if (grid.IsGrouping && grid.GroupStyle.Count > 0 && e.HorizontalChange != 0 && grid.GroupStyle.First().ContainerStyle != null)
            {                
                AdjustScroll(e.HorizontalOffset, grid);
            }
        }
        /// <summary>
        /// Walks each GroupItem under obj. For every Expander inside the GroupItem's first child,
        /// it moves the group's toggle buttons right by the offset and recurses into nested
        /// ItemsPresenters with the same offset. DataGrid children are shifted left by it. For
        /// example, an offset of 50 gives toggle buttons a left margin of 51 and nested grids a
        /// left margin of -49.
        /// </summary>
        public static void AdjustScroll(double offset, DependencyObject obj)
        {
            Utility.TraverseVisualTree<GroupItem>(obj, (groupItem) =>
            {
                if (VisualTreeHelper.GetChildrenCount(groupItem) > 0)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(groupItem, 0);
                    int childCount = VisualTreeHelper.GetChildrenCount(child);
                    for (var n = 0; n < childCount; n++)
                    {
                        DependencyObject item = VisualTreeHelper.GetChild(child, n);
                        if (item is Expander)
                        {
                            Utility.TraverseVisualTree<ToggleButton, ItemsPresenter>(child, (toggleButton) =>
                            {
                                toggleButton.Margin = new Thickness(offset + 1, 1, 0, 1);
                            });

                            Utility.TraverseVisualTree<ItemsPresenter>(item, (dataGrid) =>
                            {
                                // The recursion passes the same absolute offset, so nested group
                                // levels line up with the outer one.
                                AdjustScroll(offset, dataGrid);
                            });
                        }
                        DataGrid dg = item as DataGrid;
                        if (dg != null)
                        {
                            dg.Margin = new Thickness(offset * -1 + 1, 2, 0, 0);
                        }
                    }
                }
            });
        }

    }
}
