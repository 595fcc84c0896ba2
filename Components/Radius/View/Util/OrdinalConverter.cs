/*
 * Turns a ListViewItem into its 1-based position in the owning ListView. A converter parameter
 * adds a label in front, taken from the Resources property it names, or from the parameter itself.
 * The converter is one-way, since ConvertBack throws.
 */
using Components.Radius.Properties;
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Components.Radius.View.Util
{
	public class OrdinalConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			ListViewItem item = value as ListViewItem;
			int index = 0;
			// Anything that is not a ListViewItem yields 0.
			if (item != null)
			{
				// Calculate index
				index = ((ItemsControl.ItemsControlFromItemContainer(item) as ListView).ItemContainerGenerator.IndexFromContainer(item) + 1);
			}

			// If parameter present, return formatted value
			if (parameter != null)
			{
				// A parameter that is not a string makes the lookup name null, so GetProperty
				// throws and the catch falls back to the parameter itself.
				try
				{
					// Find value (if present)
					Object resource = typeof(Resources).GetProperty(parameter as string)?.GetValue(null, null);
					if (resource != null)
					{
						return String.Format("{0} {1}", resource, index);
					}
				}
				catch
				{
					// Nothing here  => fallback to hard-coded string
				}

				// Example: for the third item, a parameter naming no Resources property gives the
				// parameter text, a space, then 3.
				return String.Format("{0} {1}", parameter, index);
			}

			return index;
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			throw new InvalidOperationException();
		}
	}
}
