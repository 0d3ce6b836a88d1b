/*
 * Formats a DateTime as a long time string for display; ConvertBack returns null.
 */
using System;
using Xamarin.Forms;

namespace Places.Converters
{
    public class TimeConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The culture argument is unused, because ToLongTimeString follows the thread's
            // current culture.
            if (value != null)
                return ((DateTime)value).ToLongTimeString();
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
