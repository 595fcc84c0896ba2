/*
 * A Freezable that picks up the data context of the element it inherits from, so it can be used
 * from resources. Its DataContext is bound with an empty Binding. When
 * IsSynchronizedWithCurrentItem is true, coercion replaces a collection value with the current
 * item of its default view.
 */
using System.Windows;
using System.Windows.Data;

namespace DR60Configurator.View
{
    public class DataContextSpy : Freezable
    {
        public static readonly DependencyProperty DataContextProperty = FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextSpy), new PropertyMetadata(null, null, OnCoerceDataContext));

        public DataContextSpy()
        {
            // A Binding with no path yields the inherited DataContext object itself.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding());
            this.IsSynchronizedWithCurrentItem = true;
        }

        public bool IsSynchronizedWithCurrentItem { get; set; }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        private static object OnCoerceDataContext(DependencyObject depObj, object value)
        {
            DataContextSpy spy = depObj as DataContextSpy;
            
            if (spy == null)
            {
                return value;
            }

            if (spy.IsSynchronizedWithCurrentItem == true)
            {
                // When a default view exists, for example for a list, the value becomes its
                // CurrentItem. A non-collection value passes through unchanged.
                System.ComponentModel.ICollectionView view = CollectionViewSource.GetDefaultView(value);
                if (view != null)
                {
                    return view.CurrentItem;
                }
            }

            return value;
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable clones are made through this method, so each clone gets its own empty
            // binding and has the flag set to true.
            return new DataContextSpy();
        }
    }
}
