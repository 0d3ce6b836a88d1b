namespace Places.Models
{
    /// <summary>
    /// An event drawn on the zones map as a circle coloured by its level.
    /// </summary>
    public class CustomCircle
    {
        public double Radius { get; set; }
        public int Level { get; set; }
        public Place PlaceData { get; set; }
    }
}
