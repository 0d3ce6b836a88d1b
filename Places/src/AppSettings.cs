/*
 * Holds app settings. The user name, URL and flags are persisted through the cross-platform
 * settings plugin, and the password is kept in secure storage. Instance properties hit storage on
 * every access. The static auto-properties hold in-memory state, such as the user and loaded
 * places, that is lost when the process ends.
 */
using System.Collections.Generic;
using Plugin.Settings.Abstractions;
using Places.Models;
using Places.Views;
using static Places.Views.AdBanner;
using System.Net.Http;
using Newtonsoft.Json;

namespace Places
{
    public class AppSettings
    {
        private const bool DefaultUseFakes = false;
        private const string DefaultBingMapsApiKey = "YOUR_BINGMAPS_API_KEY";

        public const string DefaultFallbackMapsLocation = "-33.43076,-70.62801";
        public const double LatitudeDefault = -33.43076;
        public const double LongitudeDefault = -70.62801;
        public const string URLDefault = "http://app.placesapi.example/api/";
        /// <summary>
        /// Resolved on each access. The static UseFakes and FallbackMapsLocation accessors read and
        /// write through it.
        /// </summary>
        static ISettings Settings => Plugin.Settings.CrossSettings.Current;
        /// <summary>
        /// Returned by UserName and by the Password fallback when nothing is stored under their
        /// keys.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        public string UserName
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("UserName", SettingsDefault); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("UserName", value); }
        }

        public string Password
        {
            // Secure storage is checked first. A password still held in plain settings is copied
            // into secure storage, deleted from plain settings and returned, so later reads take
            // the first branch. A missing plain value returns the empty default and writes
            // nothing.
            get
            {
                var password = Xamarin.Essentials.SecureStorage.GetAsync("Password").GetAwaiter().GetResult();
                if (password != null)
                {
                    return password;
                }

                var stored = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Password", SettingsDefault);
                if (!string.IsNullOrEmpty(stored))
                {
                    Xamarin.Essentials.SecureStorage.SetAsync("Password", stored).GetAwaiter().GetResult();
                    Plugin.Settings.CrossSettings.Current.Remove("Password");
                }
                return stored;
            }
            set
            {
                // Null or empty clears the secure entry instead of storing it. Either way, any
                // plain-settings copy is removed afterwards.
                if (string.IsNullOrEmpty(value))
                {
                    Xamarin.Essentials.SecureStorage.Remove("Password");
                }
                else
                {
                    Xamarin.Essentials.SecureStorage.SetAsync("Password", value).GetAwaiter().GetResult();
                }
                Plugin.Settings.CrossSettings.Current.Remove("Password");
            }
        }

        public string URL
        {
            // Falls back to URLDefault until a value is saved under the Url key.
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Url", URLDefault); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("Url", value); }
        }

        public static bool UseFakes
        {
            get => Settings.GetValueOrDefault(nameof(UseFakes), DefaultUseFakes);
            set => Settings.AddOrUpdateValue(nameof(UseFakes), value);
        }
        public static string FallbackMapsLocation
        {
            get => Settings.GetValueOrDefault(nameof(FallbackMapsLocation), DefaultFallbackMapsLocation);
            set => Settings.AddOrUpdateValue(nameof(FallbackMapsLocation), value);
        }
        public static User User { get; set; }
        public static UserRegister UserRegister { get; set; }

        /// <summary>
        /// Null until assigned. App.OnSleep checks for null before reading favourites from it.
        /// </summary>
        public static List<Place> Places { get; set; }
        public static double Invited { get; set; }
        public static double Going { get; set; }
        public static bool IsDirty { get; set; }
    }
}
