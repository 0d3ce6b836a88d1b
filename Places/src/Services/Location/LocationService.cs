/*
 * Only the cached last known location is asked for, with no fresh fix. It is returned as a
 * GeoLocation. When there is none, or the call throws (for example, permission denied), the
 * position parsed from AppSettings.FallbackMapsLocation is returned instead.
 */
using System;
using System.Threading.Tasks;
using Places.Models;
using Xamarin.Essentials;

namespace Places.Services.Location
{
    /// <summary>
    /// The device's last known position; without one, AppSettings.FallbackMapsLocation.
    /// </summary>
    class LocationService : ILocationService
    {
        public async Task<ILocationResponse> GetPositionAsync()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    return new GeoLocation { Latitude = location.Latitude, Longitude = location.Longitude };
                }
            }
            catch (Exception)
            {
            }
            return GeoLocation.Parse(AppSettings.FallbackMapsLocation);
        }
    }
}
