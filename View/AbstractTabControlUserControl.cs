/*
 * Hosts a tab control whose inner tabs are registered with a loader action, keyed by tab type, and
 * runs that tab's loader each time it becomes selected. A subclass supplies the TabControl, calls
 * AddInnerTab once per tab type, and may then bind headers and visibility to properties of its
 * DataContext. Edit notices from child controls come in through EditStarted and EditEnded. These
 * disable or re-enable every tab except the selected one, and pass the state on to
 * MainWindowEditChanged listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Components.Base.ViewModel;
using DR60Configurator.Util;

namespace DR60Configurator.View
{
    public abstract class AbstractTabControlUserControl : UserControl
    {
        public Window Owner;
        /// <summary>
        /// Keyed by tab type, so registering a second tab of a type already present makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<InnerTabType.Val, InnerTabItem> innerTabs = new Dictionary<InnerTabType.Val, InnerTabItem>();

        protected abstract TabControl TabController { get; }

        private TabItem DefaultTab
        {
            get
            {
                // Takes the first tab in dictionary enumeration order whose Visibility is Visible,
                // or null when none is visible, in which case SelectDefaultTab clears the
                // selection.
                return this.innerTabs.FirstOrDefault(pair => pair.Value.Visibility == Visibility.Visible).Value;
            }
        }

        protected void AddInnerTab(InnerTabType.Val tabType, UserControl userControl, Action loader)
        {
            InnerTabItem tabItem = new InnerTabItem()
            {
                TabType = tabType,
                Content = userControl
            };
            
            AddInnerTab(tabItem, loader);
        }

        protected void AddInnerTab(InnerTabItem tabItem, Action loader)
        {
            // Records the insertion index, so the first tab added gets 0, the second gets 1, and
            // so on.
            tabItem.PrefferedPos = this.innerTabs.Count;
            
            tabItem.Loader = loader;
            TabController.Items.Add(tabItem);
            this.innerTabs.Add(tabItem.TabType, tabItem);
        }

        public void Clear() {
            this.TabController.SelectedItem = null;
        }

        protected void EditStarted(object sender, EventArgs e)
        {
            // On start, the main window is told first and the tabs are locked second; EditEnded
            // does these steps in the reverse order.
            RaiseMainWindowEditChanged(false);

            this.EditStatusChangedEvent(sender, new ParameterEventArgs(false));
        }

        protected void EditEnded(object sender, EventArgs e)
        {
            this.EditStatusChangedEvent(sender, new ParameterEventArgs(true));

            RaiseMainWindowEditChanged(true);
            // Clearing the selection means the next click on any tab, including the one just
            // edited, fires SelectionChanged and runs its loader again.
            Clear();
        }

        protected void EditStatusChangedEvent(object sender, ParameterEventArgs e)
        {
            if (e.Parameters == null || TabController == null)
            {
                return;
            }
            
            // Parameters must be an object array with a bool first, or this cast throws; false
            // locks the tabs and true unlocks them.
            var enabled = (bool)((object[]) e.Parameters)[0];

            foreach(TabItem item in TabController.Items)
            {
                // The selected tab always stays enabled, so the tab being edited is never greyed
                // out under the user.
                item.IsEnabled = item.IsSelected ? true : enabled;
            }
        }

        protected void LoadInternalTab(InnerTabType.Val type)
        {
            // Throws KeyNotFoundException for a type that was never added.
            innerTabs[type].Loader();
        }

        protected void RaiseMainWindowEditChanged(bool enable)
        {
            this.MainWindowEditChanged(this, new ParameterEventArgs(enable));
        }

        protected virtual void RaisePropertiesChanged()
        {
        }

        public void SelectDefaultTab()
        {
            // Raising first lets bound visibility refresh before DefaultTab looks for the first
            // visible tab.
            this.RaisePropertiesChanged();
            this.TabController.SelectedItem = DefaultTab;
        }

        protected void SetTabItemHeaderBinding(InnerTabType.Val type, string path)
        {
            // The source is the DataContext at call time, so it must be set beforehand, and a
            // later DataContext change is not followed.
            Binding binding = new Binding(path)
            {
                Source = this.DataContext
            };

            innerTabs[type].SetBinding(TabItem.HeaderProperty, binding);
        }

        protected void SetTabItemVisibilityBinding(InnerTabType.Val type, string path)
        {
            InnerTabItem item = innerTabs[type];
            // Hidden until the binding gives a value; BooleanToVisibilityConverter then maps true
            // to Visible and false to Collapsed.
            item.Visibility = Visibility.Hidden;

            Binding binding = new Binding(path)
            {
                Source = this.DataContext,
                Converter = new BooleanToVisibilityConverter()
            };

            item.SetBinding(TabItem.VisibilityProperty, binding);
        }

        protected void TabController_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handled stops this routed event from bubbling to any outer TabControl, whose own
            // handler would otherwise react to an inner tab change.
            e.Handled = true;

            InnerTabItem tab = TabController.SelectedItem as InnerTabItem;
            
            if (tab == null)
            {
                return;
            }

            var type = tab.TabType;
            // Items that were not registered through AddInnerTab are skipped, so they have no
            // loader to run.
            if (this.innerTabs.ContainsKey(type))
            {
                this.innerTabs[type].Loader();
                tab.Focus();
            }
        }

        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscriber does not throw.
        /// </summary>
        public event EventHandler<ParameterEventArgs> MainWindowEditChanged = delegate(object d, ParameterEventArgs e) { };
    }
}
