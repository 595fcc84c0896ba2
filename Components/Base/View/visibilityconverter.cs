/*
 * Converts a nullable bool to Visibility in three ways: true gives Visible, false gives Collapsed
 * and null gives Hidden. ConvertBack maps each of these three values back to the same bool?.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Components.Base.View
{
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Virtual so derived converters can change the forward mapping while keeping ConvertBack.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var returnValue = Visibility.Collapsed;
            // Unboxing fails for any non-null value that is not a bool.
            var isVisible = (bool?)value;
            if (isVisible.HasValue)
            {
                if (isVisible.Value)
                    returnValue = Visibility.Visible;
                else
                    returnValue = Visibility.Collapsed;
            }
            else
            {
                returnValue = Visibility.Hidden;
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts as false, which is also the result for a Visibility value outside the three
            // cases.
            bool? result = false;
            switch ((Visibility)value)
            {
                case Visibility.Collapsed: result = false; break;
                case Visibility.Hidden: result = null; break;
                case Visibility.Visible: result = true; break;
            }
            return result;
        }
    }
}
