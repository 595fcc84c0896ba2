/*
 * Turns a bool into a GridView column width: true or null gives the width passed as the converter
 * parameter, and false gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Components.Base.View
{
    public class VisibilityGridViewColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsed with the current culture, because no format provider is passed; a parameter
            // of "120" gives 120.
            var columnWidth = double.Parse(parameter.ToString());
            if (value != null)
                return (bool)value ? columnWidth : 0;
            // A null value keeps the column at its full width.
            return columnWidth;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
