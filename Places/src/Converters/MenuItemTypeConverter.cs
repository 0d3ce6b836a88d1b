/*
 * Maps a MenuItemType to the file name of its menu icon, adding an Assets/ folder prefix when
 * running on UWP. ConvertBack returns null, so the binding works in one direction only.
 */
using System;
using Places.Models;
using Xamarin.Forms;

namespace Places.Converters
{
    public class MenuItemTypeConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing cast, so a null value throws here instead of reaching the default branch.
            var type = (MenuItemType)value;

            bool isUWP = Device.RuntimePlatform == Device.UWP;


            switch (type)
            {
                case MenuItemType.Home:
                    // For example, Home gives "Assets/ic_action_wall.png" on UWP and
                    // "ic_action_wall.png" elsewhere.
                    return isUWP ? "Assets/ic_action_wall.png" : "ic_action_wall.png";
                case MenuItemType.Settings:
                    return isUWP ? "Assets/ic_setting.png" : "ic_setting.png";
                case MenuItemType.MyRoom:
                    return isUWP ? "Assets/ic_key.png" : "ic_key.png";
                case MenuItemType.Suggestions:
                    return isUWP ? "Assets/ic_beach.png" : "ic_beach.png";
                case MenuItemType.Concierge:
                    return isUWP ? "Assets/ic_bot.png" : "ic_bot.png";
                case MenuItemType.Logout:
                    return isUWP ? "Assets/ic_action_logout.png" : "ic_action_logout.png";
                // A value with no case, such as one cast from an unlisted number, yields an empty
                // string, not null.
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
