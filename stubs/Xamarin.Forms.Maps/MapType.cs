// Stand-in for the Xamarin.Forms.Maps package (not served here): how the map is drawn.
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
