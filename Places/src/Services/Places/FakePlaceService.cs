/*
 * An implementation of the place service with no members.
 */
namespace Places.Services.Places
{
    public class FakePlaceService : IPlaceService
    {
    }
}
