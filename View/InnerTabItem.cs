/*
 * A TabItem that loads its own resource dictionary and applies the TabMenuItem style as it is
 * constructed. It carries a tab type, a loader action that defaults to doing nothing, and a
 * preferred position. Changes to the TabType dependency property are copied into the plain TabType
 * property through a DependencyPropertyDescriptor subscription. Setting the plain property does
 * not write back to the dependency property.
 */
using DR60Configurator.Util;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    public class InnerTabItem : TabItem
    {        
        public static readonly DependencyProperty TabTypeProperty;
        public InnerTabType.Val TabType { get; set; }
        public Action Loader { get; set; }
        private int prefferedPos;
        public int PrefferedPos
        {
            get
            {
                return prefferedPos;
            }
            set
            {
                // Negative positions are clamped, so -3 is stored as 0.
                prefferedPos = value >= 0 ? value : 0;
            }
        }

        static InnerTabItem()
        {
            TabTypeProperty = DependencyProperty.Register("TabType", typeof(InnerTabType.Val), typeof(InnerTabItem),
            new PropertyMetadata(InnerTabType.Val.Default));
        }

        public InnerTabItem()
        {
            this.Loader = ()=> { };
            // The resources must be loaded before FindResource runs, or the TabMenuItem style
            // cannot be found.
            this.Resources.Source = new Uri("/Components/Base/View/ViewResources.xaml", UriKind.Relative);
            this.Style = this.FindResource("TabMenuItem") as Style;

            // The descriptor is looked up for the runtime type, and the subscription keeps the
            // plain TabType in step with values set through bindings or XAML.
            this.AddPropertyChangeEvent(InnerTabItem.TabTypeProperty, this.OnTabTypeChanged);
        }

        ~InnerTabItem()
        {
            this.RemovePropertyChangeEvent(InnerTabItem.TabTypeProperty, this.OnTabTypeChanged);
        }

        private void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            DependencyPropertyDescriptor.FromProperty(property, this.GetType()).AddValueChanged(this, handler);
        }

        private void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            DependencyPropertyDescriptor.FromProperty(property, this.GetType()).RemoveValueChanged(this, handler);
        }

        private void OnTabTypeChanged(object sender, EventArgs e)
        {
            this.TabType = (InnerTabType.Val)this.GetValue(InnerTabItem.TabTypeProperty);
        }
    }
}
