/*
 * Inverts a bool in both directions, so a two-way binding stays consistent: true becomes false and
 * false becomes true.
 */
using System;
using Xamarin.Forms;

namespace Places.Converters
{
    public class NegateBooleanConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws on null or non-bool input.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        #endregion
    }
}
