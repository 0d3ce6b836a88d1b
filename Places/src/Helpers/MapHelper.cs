using System;
using Places.Models;
using Xamarin.Forms.Maps;

namespace Places.Helpers
{

    public static class MapHelper
    {

        /// <summary>
        /// Calculates the distance.
        /// </summary>
        /// <returns>The distance.</returns>
        /// <param name="lat1">Lat1.</param>
        /// <param name="lon1">Lon1.</param>
        /// <param name="lat2">Lat2.</param>
        /// <param name="lon2">Lon2.</param>
        /// <param name="unit">'K' Kilometers, 'N' Nautical miles, 'M' Miles</param>
        public static double CalculateDistance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            // Spherical law of cosines. The cosine is turned into an arc angle in degrees.
            double theta = lon1 - lon2;
            double dist = Math.Sin(Deg2Rad(lat1)) * Math.Sin(Deg2Rad(lat2)) + Math.Cos(Deg2Rad(lat1)) * Math.Cos(Deg2Rad(lat2)) * Math.Cos(Deg2Rad(theta));
            // Rounding can take the cosine of a near-zero distance just past 1.
            dist = Math.Acos(Math.Min(dist, 1));
            dist = Rad2Deg(dist);
            // One degree of arc is 60 nautical miles, and × 1.1515 gives statute miles. Example:
            // 1° → 69.09 mi → 111.19 km.
            dist = dist * 60 * 1.1515;
            // Any unit other than 'K' or 'N' returns statute miles.
            if (unit == 'K')
            {
                dist = dist * 1.609344;
            }
            else if (unit == 'N')
            {
                dist = dist * 0.8684;
            }
            return (dist);
        }

        /// <summary>
        /// Converts decimal degrees to radians.
        /// </summary>
        /// <returns>radians.</returns>
        /// <param name="deg">Deg.</param>
        private static double Deg2Rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
        /// <summary>
        /// Rad2s the deg.
        /// </summary>
        /// <returns>degrees.</returns>
        /// <param name="rad">Rad.</param>
        private static double Rad2Deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        /// <summary>
        /// Centers the map on the fallback location with a 1 mile radius. Failures are ignored,
        /// leaving the map where it was.
        /// </summary>
        internal static void CenterMapInDefaultLocation(Map map)
        {
            try
            {
                var place = Places.Models.GeoLocation.Parse(AppSettings.FallbackMapsLocation);

				var mapSpan = MapSpan.FromCenterAndRadius(new Position(place.Latitude, place.Longitude), Distance.FromMiles(1.0));
				map.MoveToRegion(mapSpan);
            }
            catch (Exception ex) { }
        }
    }
}
