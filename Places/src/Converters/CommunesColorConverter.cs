/*
 * Turns a numeric level string into a Color whose channels come from ColorMap for that level, and
 * returns null for empty input.
 */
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
			string levelText = (string)value;
			if (!string.IsNullOrEmpty(levelText))
			{
				// Int32.Parse throws on text that is not an integer, such as "2.5".
				int level = Int32.Parse(levelText);
				return new Color(ColorMap.Red(level), ColorMap.Green(level), ColorMap.Blue(level));
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
