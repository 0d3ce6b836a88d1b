// Stand-in for the Xamarin.Forms.Maps package (not served here): a map region, its centre and its height and width in degrees.
using System;

namespace Xamarin.Forms.Maps
{
    public sealed class MapSpan
    {
        const double EarthRadiusKilometers = 6371.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            // A region is never taller than pole to pole nor wider than the whole globe.
            LatitudeDegrees = Math.Min(Math.Abs(latitudeDegrees), 180.0);
            LongitudeDegrees = Math.Min(Math.Abs(longitudeDegrees), 360.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// The region that holds a circle of the given radius around center, on a sphere of radius
        /// 6371 km: the height is the radius turned into an arc angle, twice; the width is the same
        /// arc widened by 1 / cos(latitude), since parallels shrink towards the poles.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var halfHeight = radius.Kilometers / EarthRadiusKilometers * 180.0 / Math.PI;
            var cosLatitude = Math.Cos(center.Latitude * Math.PI / 180.0);
            var halfWidth = cosLatitude < 1e-9 ? 180.0 : halfHeight / cosLatitude;
            return new MapSpan(center, 2 * halfHeight, 2 * halfWidth);
        }

        public override bool Equals(object obj)
        {
            return obj is MapSpan other
                && Center == other.Center
                && LatitudeDegrees.Equals(other.LatitudeDegrees)
                && LongitudeDegrees.Equals(other.LongitudeDegrees);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = Center.GetHashCode();
                hash = (hash * 397) ^ LatitudeDegrees.GetHashCode();
                return (hash * 397) ^ LongitudeDegrees.GetHashCode();
            }
        }
    }
}
