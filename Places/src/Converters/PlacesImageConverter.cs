/*
 * Supplies an image source for a place and swaps in a random sample hotel image for a null value
 * only when AppSettings.UseFakes is set.
 */
using System;
using Places.Models;
using Xamarin.Forms;

namespace Places.Converters
{
    public class PlacesImageConverter : IValueConverter
    {
        #region IValueConverter implementation

        /// <summary>
        /// One Random per converter instance, reused across calls so that successive images vary.
        /// </summary>
        private Random _rnd = new Random();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value is passed through. Only in fake mode does a null value get a
            // sample image.
            if (AppSettings.UseFakes)
            {
                if (value != null)
                    return value;

                // The upper bound is exclusive, so num is 1 or 2; UWP gets a path with folder and
                // extension, other platforms a bare resource name.
                var num = _rnd.Next(1, 3);
                return Device.RuntimePlatform == Device.UWP ? $"Assets/i_hotel_{num}.jpg" : $"i_hotel_{num}";
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
