using System;
using Places.Models;
using Xamarin.Forms;

namespace Places.Converters
{
	public class CommunesColorConverter : IValueConverter
	{
		#region IValueConverter implementation

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Expects a numeric string. Int32.Parse throws on any non-numeric text.
			string colorValue1 = (string)value;
			if (!string.IsNullOrEmpty(colorValue1))
			{
				int colorValue2 = Int32.Parse(colorValue1);
				return new Color(ColorMap.Red(colorValue2), ColorMap.Green(colorValue2), ColorMap.Blue(colorValue2));
			}
			// Null or empty input gives no color.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
