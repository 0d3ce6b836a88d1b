/*
 * Renders a TimeSpan as an AM/PM time label for display; ConvertBack returns null.
 */
using System;
using Xamarin.Forms;

namespace Places.Converters
{
    public class TimeSpanConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Hour 0 gives "12:00 AM". Hours 1 to 11 drop the minutes, so 9:45 gives "9:00
                // AM". From hour 12 on, the hour and unpadded minutes are joined before "PM".
                if (((TimeSpan)value).Hours == 0)
                    return "12:00 AM";
                else if (((TimeSpan)value).Hours < 12)
                    return ((TimeSpan)value).Hours + ":00 AM";
                else
                    return ((TimeSpan)value).Hours + ":" + ((TimeSpan)value).Minutes + "PM";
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
