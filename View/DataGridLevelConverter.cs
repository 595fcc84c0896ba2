/*
 * Turns row context into a width by subtracting 20 for each indentation level from a base width.
 * With three values it uses a name, an item collection and a maximum level; with any other count
 * it counts non-empty strings among the first three values. An unset value returns UnsetValue so
 * that the binding does nothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DR60Configurator.Util;

namespace DR60Configurator.View
{
    public class DataGridLevelConverter : DependencyObject, IMultiValueConverter
    {        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any value is unset, do nothing
            if (values.Any(x => x == DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            int level = 0;
            double width;
            double indent;

            // Example: with maxLvl 3, a first item that is a MatrixDataRowViewModel (level 0) and
            // a non-empty name, level becomes 3-0-1 = 2, and the result is 305-40 = 265. An empty
            // name lowers the level to -1 first, giving 3, so the result is 245.
            if(values.Length == 3)
            {
                width = 305;
                var functions = (System.Collections.ObjectModel.ReadOnlyObservableCollection<object>)values[1];
                var maxLvl = System.Convert.ToInt32(values[2]);

                if (functions.Count > 0 && functions[0] is DR60Configurator.ViewModel.MatrixDataRowViewModel)
                {
                    level = 0;
                }
                else
                {
                    level = Utility.GetLevel<DR60Configurator.ViewModel.MatrixDataRowViewModel>(functions, 1);
                }

                if (string.IsNullOrEmpty((string)values[0]))
                    level--;
                
                level = maxLvl - level - 1;
            }
            else
            {
                width = 330;
                // Example: two non-empty strings give level 2, so the result is 330-40 = 290.
                level += string.IsNullOrEmpty((string)values[0]) ? 0 : 1;
                level += string.IsNullOrEmpty((string)values[1]) ? 0 : 1;
                level += string.IsNullOrEmpty((string)values[2]) ? 0 : 1;
            }

            indent = level * 20;
            return width - indent;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
