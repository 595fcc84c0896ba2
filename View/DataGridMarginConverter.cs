/*
 * Converts a row's grouping depth into a left indent of 20 per level below the maximum level. The
 * level comes from Utility.GetLevel over the item collection in values[1], and an empty name in
 * values[0] adds one level. Example: maxLevel 3 with level 1 gives (3-1-1)*20 = 20, while an empty
 * name raises the level to 2 and gives 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DR60Configurator.Util;

namespace DR60Configurator.View
{
    public class DataGridMarginConverter : DependencyObject, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {            
            if (Array.IndexOf(values, DependencyProperty.UnsetValue) >= 0)
                return DependencyProperty.UnsetValue;
            var functions = (System.Collections.ObjectModel.ReadOnlyObservableCollection<object>)values[1];
            var level = Utility.GetLevel<DR60Configurator.ViewModel.MatrixDataRowViewModel>(functions, 1);
            var maxLevel = System.Convert.ToInt32(values[2]);
                 
            if(string.IsNullOrEmpty((string)values[0]))
                level ++;

            var indent = (maxLevel - level - 1) * 20;
            return (double)indent;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
