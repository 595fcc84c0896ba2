/*
 * Shows a gray status bar whose items sit in one grid row, separated by status-bar separators,
 * with the device-name and connection-info text items added first. Changes to the DeviceName and
 * ConnectionInfo dependency properties are watched through property descriptors, so values set by
 * bindings, which skip the CLR setters, still reach the labels. The grid is rebuilt when the
 * control loads, when items are added after loading and whenever an item's IsEnabled changes, so
 * only enabled items get a column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Components.Base.Util;

namespace DR60Configurator.View
{
    public class MainStatusBar : Grid
    {
        #region Dependency Properties
        public static readonly DependencyProperty ConnectionInfoProperty = DependencyProperty.Register("ConnectionInfo", typeof(string), typeof(MainStatusBar), new PropertyMetadata(string.Empty));

        public string ConnectionInfo
        {
            get { return GetValue(ConnectionInfoProperty) as string; }
            set
            {
                SetValue(ConnectionInfoProperty, value);
                // Keeps the label in step when the property is set from code; changes made by
                // bindings reach the label through OnConnectionInfoChanged instead.
                connectionInfoStatusBarItem.Text = value;
            }
        }

        public static readonly DependencyProperty DeviceNameProperty = DependencyProperty.Register("DeviceName", typeof(string), typeof(MainStatusBar), new PropertyMetadata(string.Empty));

        public string DeviceName
        {
            get { return GetValue(DeviceNameProperty) as string; }
            set
            {
                SetValue(DeviceNameProperty, value);
               deviceNameStatusBarItem.Text = value;
            }
        }
        #endregion
        #region api
        public MainStatusBar()
        {
            Background = new SolidColorBrush(Constants.GRAY_LIGHTEST_COLOR);
            
            // The device name is added before the connection info, so it takes the leftmost
            // column.
            AddItems(new List<StatusBarItem> { deviceNameStatusBarItem, connectionInfoStatusBarItem });
           
            AddPropertyChangeEvent(DeviceNameProperty, new EventHandler(OnDeviceNameChanged));
            AddPropertyChangeEvent(ConnectionInfoProperty, new EventHandler(OnConnectionInfoChanged));
            // Before loading, AddItems only stores items; the first grid build happens here.
            this.Loaded += OnLoadEvent;
        }
        ~MainStatusBar()
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in the constructor.
            RemovePropertyChangeEvent(DeviceNameProperty, new EventHandler(OnDeviceNameChanged));
            RemovePropertyChangeEvent(ConnectionInfoProperty, new EventHandler(OnConnectionInfoChanged));
        }
        public void AddItems(List<StatusBarItem> items)
        {
            // Union already drops duplicates, so an item passed twice or already present keeps one
            // entry and one column; new items go after existing ones.
            statusBarItems = ((statusBarItems.Union(items)).Distinct()).ToList();
            if (this.IsLoaded)
            {
                ReloadLayout();
            }
        }
        #endregion
        #region On event
        private void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(property, this.GetType()).AddValueChanged(this, handler);
        }
        private void OnConnectionInfoChanged(object sender, EventArgs e)
        {

            // Re-entering the CLR setter copies a value set by a binding into the label; assigning
            // the same value raises no further change, so this does not loop.
            ConnectionInfo = ConnectionInfo;

        }

        private void OnDeviceNameChanged(object sender, EventArgs e)
        {
            DeviceName = DeviceName;
        }

        private void OnItemEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateGridLayout();
        }

        private void OnLoadEvent(object sender, RoutedEventArgs e)
        {
            ReloadLayout();
        }
        #endregion
        #region private
        private void ReloadLayout()
        {
            // Detaching first and attaching after the rebuild leaves each item with exactly one
            // IsEnabledChanged handler however often the layout is reloaded.
            statusBarItems.ForEach(item => { item.IsEnabledChanged -= OnItemEnabledChanged; });
            UpdateGridLayout();
            statusBarItems.ForEach(item => { item.IsEnabledChanged += OnItemEnabledChanged; });
        }

        private void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(property, this.GetType()).RemoveValueChanged(this, handler);
        }
        private void UpdateGridLayout()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            RowDefinitions.Add(new RowDefinition());

            List<StatusBarItem> items = statusBarItems.Where(item => item.IsEnabled).ToList();

            // With no enabled item the grid keeps one empty row and no columns.
            if (items.Count() == 0)
            {
                return;
            }

            int row = 0, col = 0;
            // Each element gets its own new column in the single row, and col advances so elements
            // appear in the order added.
            Action<FrameworkElement> addElement = elem =>
            {
                ColumnDefinitions.Add(new ColumnDefinition());
                Children.Add(elem);
                SetColumn(elem, col);
                SetRow(elem, row);
                col++;
            };

            addElement(items[0]);

            // A separator goes before every item after the first: three enabled items give five
            // columns, item, separator, item, separator, item.
            for (int i = 1; i < items.Count; i++)
            {
                var sep = new Separator { OverridesDefaultStyle = true, Style = FindResource(StatusBar.SeparatorStyleKey) as Style, AllowDrop = false };
                addElement(sep);
                addElement(items[i]);
            }
            connectionInfoStatusBarItem.HorizontalAlignment = HorizontalAlignment.Stretch;
            for (int i = 0; i < ColumnDefinitions.Count(); i++)
            {
                
                // With one row, k equals i, so Children[k] is the element placed in column i.
                int k = i * RowDefinitions.Count();

                if (Children[k] != connectionInfoStatusBarItem)
                {
                    // The default GridLength is Auto, so every column except the connection-info
                    // one sizes to its content, while that column keeps the default star width and
                    // fills the rest.
                    ColumnDefinitions[i].Width = new GridLength();
                }
            }
        }
        #endregion
        #region class
        /// <summary>
        /// Shows text through a Label with tight margin and padding; Text reads back null if the
        /// label holds non-string content.
        /// </summary>
        private class TextStatusBarItem : StatusBarItem
        {
            public TextStatusBarItem()
            {
                this.Content = new Label { Margin = new Thickness(0), Padding = new Thickness(1), VerticalContentAlignment = VerticalAlignment.Center };
            }

            private Label GetLabel { get { return Content as Label; } }

            public string Text
            {
                get { return GetLabel.Content as string; }
                set { GetLabel.Content = value; }
            }
        }

        private TextStatusBarItem connectionInfoStatusBarItem = new TextStatusBarItem();
        private TextStatusBarItem deviceNameStatusBarItem = new TextStatusBarItem();

        /// <summary>
        /// Holds all added items in order, disabled ones included; only enabled ones are laid out.
        /// </summary>
        private List<StatusBarItem> statusBarItems = new List<StatusBarItem>();
        #endregion
    }
}
