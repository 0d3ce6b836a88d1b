/*
 * Search request for one map area: a start date, a minutes range and two corner points.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Places.Models
{
    public class SquareSearch
    {
        public string startDate { get; set; }

        public int minutesRange { get; set; }

        /// <summary>
        /// The JsonProperty names serialize the corners under lowercase p1Lat, p1Lon, p2Lat and
        /// p2Lon keys.
        /// </summary>
        [JsonProperty(PropertyName = "p1Lat")]
        public double P1Lat { get; set; }

        [JsonProperty(PropertyName = "p1Lon")]
        public double P1Lon { get; set; }

        [JsonProperty(PropertyName = "p2Lat")]
        public double P2Lat { get; set; }

        [JsonProperty(PropertyName = "p2Lon")]
        public double P2Lon { get; set; }
    }
}
