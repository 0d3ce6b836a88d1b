namespace Places.Models
{
    /// <summary>
    /// Request body for the crowd level of the communes of one region.
    /// </summary>
    public class CommunesSearch
    {
        public string startDate { get; set; }

        public int minutesRange { get; set; }

        public int idRegion { get; set; }
    }
}
