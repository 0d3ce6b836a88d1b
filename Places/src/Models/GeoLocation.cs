/*
 * Holds a latitude and longitude and parses them from a comma-separated text pair.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Places.Models
{
    public class GeoLocation : ILocationResponse
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public static GeoLocation Parse(string location)
        {
            GeoLocation result = new GeoLocation();

            try
            {
                // Empty pieces are dropped, so "40.4,,-3.7" still yields two numbers, and the
                // invariant culture keeps the dot as the decimal separator.
                string[] resultArray = location.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                result.Latitude = Double.Parse(resultArray[0], CultureInfo.InvariantCulture);
                result.Longitude = Double.Parse(resultArray[1], CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
            }

            // Any failure, such as null input, a missing second value or bad number text, is
            // swallowed and leaves the coordinates not yet parsed at 0; text after the second
            // value is ignored.
            return result;
        }
    }
}
