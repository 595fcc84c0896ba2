/*
 * Formats a list of measures as a comma-separated string of the enabled ones, each written as its
 * prefix, LnClass and instance joined with no separator; a null value gives an empty string.
 */
using DR60Configurator.Objects;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Globalization;

using System.Windows.Data;

namespace DR60Configurator.View
{
    public class MeasuresConverter : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = string.Empty;

            if (value != null)
            {
                // Any non-null value that is not a List<MeasureObject> throws InvalidCastException
                // here.
                List<MeasureObject> measures = (List<MeasureObject>)value;
                
                // Disabled measures are skipped; if none are enabled the result is empty.
                str = string.Join(", ", measures.Where(o => o.Enabled).Select(o => string.Format("{0}{1}{2}", o.Prefix, o.LnClass, o.Instance)));
            }

            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
