namespace Places.Models
{
    /// <summary>
    /// One commune of the region, with its centre as [latitude, longitude].
    /// </summary>
    public class CommunesResult
    {
        public string name { get; set; }

        public double[] center { get; set; }
    }
}
