// Stand-in for Xamarin.Essentials' Geolocation (the real one needs a phone): this machine has no GPS, so there is never a last known fix.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The device's last fix: none here, so null (the app then falls back to its default place).
        /// </summary>
        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult<Location>(null);
        }
    }
}
