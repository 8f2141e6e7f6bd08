/*
 * Converts between bool and Visibility for bindings. true gives Visible, while false, any other
 * value and a null bool? give Collapsed. ConvertBack maps Visible to true and anything else to
 * false. In both directions, a parameter that parses as true inverts the result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WP7Calcoolation.UI
{
	public sealed class BooleanToVisibilityConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool flag = false;
			if (value is bool)
			{
				flag = (bool)value;
			}
			else if (value is bool?)
			{
				bool? nullable = (bool?)value;
				flag = nullable.GetValueOrDefault();
			}
			// The parameter must be a string that bool.Parse accepts, such as "True"; any other
			// text throws FormatException.
			if ((parameter != null) && bool.Parse((string)parameter))
			{
				flag = !flag;
			}
			if (flag)
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool flag = value is Visibility && ((Visibility)value) == Visibility.Visible;
			// ConvertBack uses ToString, so a non-string parameter is also accepted here.
			if (parameter != null && bool.Parse(parameter.ToString()))
			{
				flag = !flag;
			}
			return flag;
		}
	}
}
