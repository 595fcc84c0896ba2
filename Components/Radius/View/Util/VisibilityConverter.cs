/*
 * Maps a nullable Boolean to a three-state Visibility and back: true is Visible, false is
 * Collapsed and null is Hidden. Only the null state keeps its layout space while not shown.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Components.Radius.View.Util
{
	internal class VisibilityConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			Visibility visibility = Visibility.Collapsed;

			// A non-null value that is not a Boolean fails this cast.
			switch ((Boolean?)value)
			{
				case true:
					visibility = Visibility.Visible;
					break;

				case false:
					visibility = Visibility.Collapsed;
					break;

				case null:
					visibility = Visibility.Hidden;
					break;
			}

			return visibility;
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			Boolean? result = false;

			// The value must be a Visibility for this unboxing cast to succeed.
			switch ((Visibility)value)
			{
				case Visibility.Collapsed:
					result = false;
					break;

				case Visibility.Hidden:
					result = null;
					break;

				case Visibility.Visible:
					result = true;
					break;
			}

			return result;
		}
	}
}
