/*
 * Computes the distance in metres between two latitude/longitude points with the haversine formula
 * on a 6371 km sphere, then combines it with any elevation difference as the second side of a
 * right triangle.
 */
using System;
using Microcharts;
using Places.Services.Location;
using Xamarin.Forms.Maps;

namespace Places.Utils
{
    public static class GEOTools
    {
        /// <summary>
        /// Arguments come as both latitudes, then both longitudes, then both elevations. Example:
        /// latitudes 0 and 1 with equal longitudes give c = π/180, so d ≈ 6371 × 0.017453 × 1000 ≈
        /// 111195 m.
        /// </summary>
        public static double distance(double lat1, double lat2, double lon1, double lon2, double el1, double el2)
        {

            int R =6371; // Radius of the earth in km
            double dLat = (lat2 - lat1).ToRadians();
            double dLon = (lon2 - lon1).ToRadians();
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                Math.Cos(ToRadians(lat1)) *
                Math.Cos(ToRadians(lat2)) * Math.Sin(dLon / 2) *
                Math.Sin(dLon / 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            double d = R * c * 1000; // Distance in m
            double dx = el1 - el2;
            return Math.Sqrt(Math.Pow(d, 2) + (Math.Pow(dx, 2)));  // Return the distance between two objects

        }
        public static double ToRadians(this double val)
        {
            return (Math.PI / 180) * val;
        }
        public static double distance(double lat1, double lat2, double lon1, double lon2)
        {
            // Zero elevations make dx zero, so the result is the surface distance alone.
            return distance(lat1, lat2, lon1, lon2, 0, 0);
        }
    }
}
