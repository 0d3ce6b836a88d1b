/*
 * Place service contract; it declares no members.
 */
namespace Places.Services.Places
{
    public interface IPlaceService
    {
    }
}
