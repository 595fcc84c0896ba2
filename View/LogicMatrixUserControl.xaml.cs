using Components.Base.ViewModel;
using Components.Base.Util;
using DR60Configurator.ViewModel;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DR60Configurator.Objects;
using static Components.Base.Util.Constants;
using DR60Configurator.Util;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for LogicMatrixUserControl.xaml
    /// </summary>
    public partial class LogicMatrixUserControl : UserControl
    {
        LogicMatrixViewModel _logicMatrixViewModel;
        Window _owner;

        List<int> ColumnWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Event triggered when the user started modify the configuration.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = (d, e) => { };

        /// <summary>
        /// Event triggered when the user ended modify the configuration.
        /// </summary>
        public event EventHandler<EventArgs> EditEnded = (d, e) => { };

        public LogicMatrixUserControl(Window owner)
        {
            InitializeComponent();

            _owner = owner;
        }

        public void Load()
        {
            //Create ViewModel
            _logicMatrixViewModel = new LogicMatrixViewModel();

            //Bind Context
            DataContext = _logicMatrixViewModel;

            _logicMatrixViewModel.EditStarted += RaiseEditStarted;
            _logicMatrixViewModel.EditEnded += RaiseEditEnded;

            // Add content to the grouped grid
            grid_Matrix.Items.GroupDescriptions.Clear();
            grid_Matrix.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("RowHeader.GroupName"));
            grid_Matrix.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("RowHeader.FunctionName"));
            grid_Matrix.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("RowHeader.Function"));

            _logicMatrixViewModel.LoadMatrix();

            //the gouped grid headers and timer button offset need to be changed to match and have a grid look
            AddGridGroupedColumnHeader();

            //to have a reset scroll of the dataGrid
            ResetScroll();

            //need to change the TimerButton width, however the grid don't have the full datatable so subscribe to the layoutupdated event
            grid_Matrix.LayoutUpdated += new EventHandler(grid_Matrix_LayoutUpdated);

            AdjustScroll();
        }

        // this borders aligment needs to be fixed, however for now dataGrid don't have a layoutupdated event that could be called multiple times
        // so we just unsubscribe after have loaded the full datatable
        private void grid_Matrix_LayoutUpdated(object sender, EventArgs e)
        {
            // The walk follows only the first child at each level until it reaches a Button, so it
            // sizes whichever timer button sits first in the visual tree; if no Button lies on
            // that path, GetChild eventually fails once a leaf is reached.
            DependencyObject child = grid_Matrix;

            if (VisualTreeHelper.GetChildrenCount(child) > 0)
            {
                while (!(child is System.Windows.Controls.Button))
                {
                    child = VisualTreeHelper.GetChild(child, 0);
                }

                (child as System.Windows.Controls.Button).Width = 330;

                // Unsubscribing only after the children exist keeps the handler alive through the
                // early layout passes that run before the template is built, and stops it from
                // resetting the width on every later layout pass.
                grid_Matrix.LayoutUpdated -= new EventHandler(grid_Matrix_LayoutUpdated);
            }
        }

        // adjust the scroll to make the gouped grid headers scroll horizontally with the matrix grid
        private void grid_Matrix_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The header strip is shifted left by exactly the horizontal scroll offset, so it
            // stays over the same matrix columns; the extra 1 lines up its border with the grid,
            // e.g. an offset of 240 gives a left margin of -239.
            grid_MasterHeader.Margin = new Thickness((e.HorizontalOffset * -1) + 1, 2, 0, 0);
        }

        // ajust all the bindings and column width of the grouped grid
        private void grid_Group_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;

            // ColumnWidth holds column indexes, not widths; it is filled by
            // AddGridGroupedColumnHeader, so this handler has to run after that method or the list
            // is still null.
            if (grid.Columns.Count > 0)
            {
                foreach (int index in ColumnWidth)
                {
                    grid.Columns[index].Width = 120;
                }
            }

            AdjustScroll();
        }

        // ajust all the bindings and column width of the grouped grid
        private void grid_Group_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
           
            // set grid itemsource data at the moment is visisble, to improve performance on the matrix
            if (grid.Visibility == Visibility.Visible && grid.Items.Count > 0)
            {
                // Every row in a group shares the same GroupName, FunctionName and Function, so
                // the first item is enough to identify the group whose details are loaded.
                MatrixDataRowViewModel currentItem = grid.Items[0] as MatrixDataRowViewModel;

                // Replacing ItemsSource runs each time the grid becomes visible again, so the
                // details are reloaded on every expand.
                grid.ItemsSource = _logicMatrixViewModel.LoadItemDetails(currentItem.RowHeader.GroupName, currentItem.RowHeader.FunctionName, currentItem.RowHeader.Function);
            }
        }

        // disable grid selection
        private void grid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;

            grid.UnselectAll();
            grid.SelectedCells.Clear();
        }

        // this bit of code is to be able to handle tooltips that go outside the logic matrix window
        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (_logicMatrixViewModel.GridMouseLeaveCommand.CanExecute(null))
            {
                _logicMatrixViewModel.GridMouseLeaveCommand.Execute(null);
            }
        }

        /// <summary>
        /// Dinamically creates the second or top layer of headers hich act as grouping for the first layer of headers, if they does not exist nothing will be drawn
        /// </summary>
        public void AddGridGroupedColumnHeader()
        {
            // The list is rebuilt on each call, so stale indexes from an earlier matrix never
            // widen columns of a new one.
            ColumnWidth = new List<int>();

            if (_logicMatrixViewModel.DataGrid != null)
            {
                //Some second layer headers may be null, contain them into an empty string and then eliminate the duplicated empty strings
                List<String> types = _logicMatrixViewModel.DataGrid.ColumnHeaders.Select(t => t.Type ?? string.Empty).Distinct().ToList();
                List<MatrixColumnHeaderViewModel> columnsWidthNotOne = new List<MatrixColumnHeaderViewModel>();
                List<MatrixColumnHeaderViewModel> columnsWidthOne = new List<MatrixColumnHeaderViewModel>();

                // The grid declared in XAML is removed and rebuilt, so repeated calls never stack
                // several header strips.
                grid_Full.Children.Remove(grid_MasterHeader);

                //Initialize a new grid that will be attach to the main logic matrix, all the style and framework is found in the xaml
                grid_MasterHeader = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Margin = new Thickness(0),
                    ShowGridLines = false,
                    Background = new SolidColorBrush(WHITE_COLOR)
                };

                grid_MasterHeader.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });


                int columnCounter = 0;
                //loop to create all the grouping columns needed
                foreach (string header in types)
                {
                    // a width of one means that the column has not something like 'Action, Direction or parameteres'
                    int columnWidth = _logicMatrixViewModel.DataGrid.ColumnHeaders.Where(t => t.Type == (header == string.Empty ? null : header)).Count();

                    // A group that holds a single column gets a header 119 wide, which matches
                    // that column once it is set to 120, less one for the border.
                    if (columnWidth == 1)
                    {
                        ColumnWidth.Add(_logicMatrixViewModel.DataGrid.ColumnHeaders.FirstOrDefault(t => t.Type == (header == string.Empty ? null : header)).Index);
                    }
                    else
                    {
                        // Despite the names, columnsWidthOne holds the captions of 5 or more
                        // characters, which get widened to 120, and columnsWidthNotOne holds the
                        // shorter ones, which keep the grid default width.
                        columnsWidthOne = _logicMatrixViewModel.DataGrid.ColumnHeaders.Where(t => t.Type == (header == string.Empty ? null : header) && t.Caption.Length >= 5).ToList();
                        columnsWidthNotOne = _logicMatrixViewModel.DataGrid.ColumnHeaders.Where(t => t.Type == (header == string.Empty ? null : header) && t.Caption.Length < 5).ToList();

                        ColumnWidth.AddRange(columnsWidthOne.Select(t => t.Index).ToList());
                    }

                    // glue the grouping column with one that is an actual column not a grouped columns otherwise the aligment will not match
                    ColumnWidth.Add(0);
                    
                    // create the grouped header with the header name and the with that depends if the group is a one column width
                    TextBlock text = new TextBlock
                    {
                        Background = new SolidColorBrush(WHITE_COLOR),
                        Foreground = new SolidColorBrush(BLACK_COLOR),
                        FontWeight = FontWeights.SemiBold,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Center,
                        TextAlignment = TextAlignment.Left,
                        Text = header,
                        Width = (columnWidth == 1) ? 119 : columnsWidthNotOne.Count * grid_Matrix.ColumnWidth.Value + columnsWidthOne.Count * 120 - 1
                    };

                    if(columnCounter == 0)
                    {
                        // The first group loses one more pixel so that its right edge meets the
                        // matrix grid lines.
                        text.Width = text.Width - 1;
                    }

                    grid_MasterHeader.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Auto)
                    });

                    Border border = new Border
                    {
                        Height = 25,
                        BorderThickness = new Thickness(0, 1, 0, 1),
                        BorderBrush = new SolidColorBrush(GRAY_COLOR),
                        Child = text
                    };

                    //first row then column
                    Grid.SetRow(border, 0);
                    Grid.SetColumn(border, columnCounter++);

                    grid_MasterHeader.Children.Add(border);
                }

                //first row then column
                Grid.SetRow(grid_MasterHeader, 0);
                Grid.SetColumn(grid_MasterHeader, 1);
                // Spanning both rows with ZIndex 0 places the strip behind the matrix headers
                // instead of pushing the matrix down.
                Grid.SetRowSpan(grid_MasterHeader, 2);

                Panel.SetZIndex(grid_MasterHeader, 0);

                grid_Full.Children.Add(grid_MasterHeader);

                // ajust all the column width information into each grouped inner grid
                if (grid_Matrix.Columns.Count > 0)
                {
                    // Every stored index must exist in grid_Matrix.Columns; an index beyond the
                    // column count throws here.
                    foreach (int index in ColumnWidth)
                    {
                        grid_Matrix.Columns[index].Width = 120;
                    }
                }
            }
        }

        /// <summary>
        /// reset dataGrid scroll when the matrix is loads
        /// </summary>
        private void ResetScroll()
        {
            ScrollViewer scrollViewer = Utility.GetVisualChild<ScrollViewer>(grid_Matrix);

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHome();
                scrollViewer.ScrollToLeftEnd();
            }
        }

        /// <summary>
        /// Catch the start edit event from the ViewModel and raise it as the UserControl.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Event attributes.</param>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            // The button states change before listeners are told, so handlers see the buttons
            // already enabled.
            EditStarted(this, new EventArgs());
        }

        /// <summary>
        /// Catch the end edit event from the ViewModel and raise it as the UserControl.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Event attributes.</param>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
            EditEnded(this, new EventArgs());
        }

        /// <summary>
        /// Adjust scroll to match grouping headers with the dataContext
        /// </summary>
        private void AdjustScroll()
        {
            ScrollViewer scrollViewer = Utility.GetVisualChild<ScrollViewer>(grid_Matrix);
            if (scrollViewer != null)
            {
                DataGridItemsHelper.AdjustScroll(scrollViewer.HorizontalOffset, grid_Matrix);
            }
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            // Any focus entering the panel counts as the start of an edit, even if nothing is
            // changed yet.
            RaiseEditStarted(sender, e);
        }

        private void button_Timer_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;

            // The timer state is taken from the tooltip text, so the tooltip has to match the
            // Disabled_timer resource exactly for the message to show.
            if (button.ToolTip.ToString() == DR60Configurator.Util.Properties.Resources.Disabled_timer)
            {
                _logicMatrixViewModel.GetService<IMessageBoxService>().ShowInfoMessage(DR60Configurator.Util.Properties.Resources.Disabled_timer_Add_a_input_to_enable_the_timer_setting);
                return;
            }

            string columnName = button.Tag.ToString();

            TimerSettingWindow timerSettingWindow = new TimerSettingWindow(columnName);
            timerSettingWindow.Owner = _owner;
            timerSettingWindow.ShowDialog();

            // ShowDialog blocks until the window closes, so the timer column is refreshed only
            // after the settings are saved or cancelled.
            _logicMatrixViewModel.UpdateTimer(columnName);
        }

        /// <summary>
        /// handled a selection bug of the dataGrid.
        /// </summary>
        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled keeps selection changes from the nested grids from
            // bubbling further up.
            e.Handled = true;
        }
    }
}
