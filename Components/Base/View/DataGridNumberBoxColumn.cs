/*
 * Defines DataGrid columns whose cells hold a numeric text box of type T instead of a plain
 * TextBox. For each closed column type, a static constructor uses reflection to find the public
 * static dependency-property fields (value, max, min, and precision for the decimal variant) on
 * the generic number-box base, closed over T's numeric type argument. Each generated cell builds a
 * T and binds its value two-way to the row item along the column's Binding path. It binds max, min
 * and precision from the column's own Binding properties. Background, focus and key handlers keep
 * the box looking inert until it is hovered or focused, and let typing a digit on the cell jump
 * into editing.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Components.Base.Util;

namespace Components.Base.View
{
    /// <summary>
    /// Base derived class similar to DataGridTextColumn, but using
    /// our NumberBox instead of a TextBox, so the user can't introduce
    /// arbitrary text.
    /// </summary>
    public class GenericDataGridNumberBoxColumn<T> : DataGridBoundColumn where T : TextBox, new()
    {
        #region Reflection Static Variables
#pragma warning disable CA1810 // Inicializar campos estáticos de referencia en línea. Se asigna desde el constructor estático de tipo en lugar de en línea para mejorar el rendimiento
        /// <summary>
        /// Filled once for each closed generic column type, because each closed type gets its own
        /// statics; read on every NumberBoxConstructor call.
        /// </summary>
        private static FieldInfo infoValueProperty;
        private static FieldInfo infoMaximumProperty;
        private static FieldInfo infoMinimumProperty;
#pragma warning restore CA1810 // Inicializar campos estáticos de referencia en línea. Se asigna desde el constructor estático de tipo en lugar de en línea para mejorar el rendimiento
        static GenericDataGridNumberBoxColumn()
        {
            // T's direct base must be a constructed generic whose first argument is the numeric
            // type. For example, if T derives from GenericNumberBox<X>, internalType is X and
            // baseType is GenericNumberBox<X>, the type that declares the fields looked up below.
            Type internalType = typeof(T).BaseType.GetGenericArguments()[0];
            Type baseType = typeof(GenericNumberBox<>).MakeGenericType(new Type[] { internalType });
            BindingFlags flags = BindingFlags.Static | BindingFlags.Public;
            infoValueProperty = baseType.GetField(nameof(NumberBox.ValueProperty), flags);
            infoMaximumProperty = baseType.GetField("MaxProperty", flags);
            infoMinimumProperty = baseType.GetField("MinProperty", flags);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Passed unchanged to SetBinding for the max and min properties of every generated box;
        /// unlike the value binding, no Source is forced onto them.
        /// </summary>
        public Binding BindingMax { get; set; }
        public Binding BindingMin { get; set; }
        #endregion
        #region Virtual Functions
        /// <summary>
        /// Returns the column's existing content for this row rather than building a second
        /// control, so the same box serves both display and editing.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GetCellContent(dataItem);
        }
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return NumberBoxConstructor(cell, dataItem);
        }
        /// <summary>
        /// Virtual so derived columns can add bindings after the shared setup; the decimal column
        /// calls this first and then adds its own.
        /// </summary>
        protected virtual FrameworkElement NumberBoxConstructor(DataGridCell cell, object dataItem)
        {
            T numberBox = new T();
            numberBox.Background = System.Windows.Media.Brushes.Transparent;
            // Takes only the Path of the column's Binding and forces Source to the row item and
            // two-way mode, so edits in the box write straight back to the item.
            var valueBinding = new Binding()
            {
                Source = dataItem,
                Path = (Binding as Binding).Path,
                Mode = BindingMode.TwoWay,
            };
            // GetValue(null) reads the static field, giving the DependencyProperty identifier to
            // bind.
            DependencyProperty valueProperty = infoValueProperty.GetValue(null) as DependencyProperty;
            DependencyProperty maxProperty = infoMaximumProperty.GetValue(null) as DependencyProperty;
            DependencyProperty minProperty = infoMinimumProperty.GetValue(null) as DependencyProperty;
            numberBox.SetBinding(valueProperty, valueBinding);
            numberBox.SetBinding(maxProperty, BindingMax);
            numberBox.SetBinding(minProperty, BindingMin);
            // Hovering or focusing turns the background white. Leaving or losing focus restores
            // transparency only when neither condition still holds; for example, losing focus
            // while the mouse is over the box keeps it white.
            Action setWhiteBackGround = () =>
            {
                numberBox.Background = System.Windows.Media.Brushes.White;
            };
            Action setTransparentBackGround = () =>
            {
                if (numberBox.IsMouseDirectlyOver || numberBox.IsFocused)
                {
                    return;
                }
                numberBox.Background = System.Windows.Media.Brushes.Transparent;
            };
            // Attached to the cell, not the box. A top-row digit, keypad digit or keypad decimal
            // pressed while the cell itself has focus moves focus into the box with all text
            // selected, so the typed character replaces the old value. Other keys pass through
            // untouched.
            KeyEventHandler handler = (sender, e) =>
            {
                bool isValidKey =
                    (e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) ||
                    (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9) ||
                    (e.Key == System.Windows.Input.Key.Decimal);
                if (isValidKey && cell.IsFocused)
                {
                    numberBox.SelectAll();
                    numberBox.Focus();
                }
            };
            numberBox.MouseEnter += (sender, e) => setWhiteBackGround();
            numberBox.GotFocus += (sender, e) => setWhiteBackGround();
            numberBox.MouseLeave += (sender, e) => setTransparentBackGround();
            numberBox.LostFocus += (sender, e) => setTransparentBackGround();
            cell.KeyDown += handler;
            // Escape hands focus back to the cell, which makes the digit shortcut above available
            // again.
            numberBox.KeyDown += (sender, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    cell.Focus();
                }
            };
            return numberBox;
        }
        #endregion
    }
    /// <summary>
    /// Same as GenericDataGridNumberBoxColumn, but allows for controlling floating
    /// point precision, via the PrecisionProperty on the control.
    /// </summary>
    public class GenericDataGridDecimalNumberBoxColumn<T> : GenericDataGridNumberBoxColumn<T> where T : TextBox, new()
    {
        #region Reflection Static Variables
#pragma warning disable CA1810 // Inicializar campos estáticos de referencia en línea. Se asigna desde el constructor estático de tipo en lugar de en línea para mejorar el rendimiento
        /// <summary>
        /// Looked up on the decimal number-box base closed over the same numeric type argument; the
        /// base column's static constructor supplies the other three fields.
        /// </summary>
        private static FieldInfo infoPrecisionProperty;
#pragma warning restore CA1810 // Inicializar campos estáticos de referencia en línea. Se asigna desde el constructor estático de tipo en lugar de en línea para mejorar el rendimiento
        static GenericDataGridDecimalNumberBoxColumn()
        {
            Type internalType = typeof(T).BaseType.GetGenericArguments()[0];
            Type baseType = typeof(GenericDecimalNumberBox<>).MakeGenericType(new Type[] { internalType });
            BindingFlags flags = BindingFlags.Static | BindingFlags.Public;
            infoPrecisionProperty = baseType.GetField("PrecisionProperty", flags);
        }
        #endregion
        #region Properties
        public Binding BindingPrecision { get; set; }
        #endregion
        #region Virtual Functions
        /// <summary>
        /// Runs the shared construction first, then layers the precision binding from
        /// BindingPrecision on top of it.
        /// </summary>
        protected override FrameworkElement NumberBoxConstructor(DataGridCell cell, object dataItem)
        {
            var property = infoPrecisionProperty.GetValue(null) as DependencyProperty;
            var ret = base.NumberBoxConstructor(cell, dataItem) as T;
            ret.SetBinding(property, BindingPrecision);
            return ret;
        }
        #endregion
    }
    /// <summary>
    /// Concrete type for DataGrid number boxes for integer values.
    /// </summary>
    public class DataGridNumberBoxColumn : GenericDataGridNumberBoxColumn<NumberBox>
    {

    }
    /// <summary>
    /// Concrete type for DataGrid number boxes for fractionary values
    /// of double precision.
    /// </summary>
    public class DataGridDoubleNumberBoxColumn : GenericDataGridDecimalNumberBoxColumn<DoubleNumberBox>
    {
    }
    /// <summary>
    /// Concrete type for DataGrid number boxes for fractionary values
    /// of decimal precision.
    /// </summary>
    public class DataGridDecimalNumberBoxColumn : GenericDataGridDecimalNumberBoxColumn<DecimalNumberBox>
    {
    }
}
