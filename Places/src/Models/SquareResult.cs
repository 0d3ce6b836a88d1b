/*
 * Result record for a map square: two corner points, a name, level and color, an optional time and
 * date, attached event data and an optional radius.
 */
using System;

namespace Places.Models
{
    public class SquareResult
    {
        public string id { get; set; }

        public double[] p1 { get; set; }

        public double[] p2 { get; set; }

        public string name { get; set; }

        public string level { get; set; }

        public string color { get; set; }

        public DateTime? time { get; set; }

        public DateTime? date { get; set; }

        public Place eventData { get; set; }

        public int? radio { get; set; }
    }
}
