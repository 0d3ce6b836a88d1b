/*
 * Holds a string Id together with a Google Maps MarkerOptions instance.
 */
using Android.Gms.Maps.Model;


namespace Places.Droid.Renderers
{
    public class CustomMarkerOptions
    {
        public string Id { get; set; }

        public MarkerOptions MarkerOptions { get; set; }
    }
}
