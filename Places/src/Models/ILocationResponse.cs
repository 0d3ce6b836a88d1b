/*
 * A position as latitude and longitude, as ILocationService returns it.
 */
namespace Places.Models
{
    public interface ILocationResponse
    {
        double Latitude { get; }
        double Longitude { get; }
    }
}
