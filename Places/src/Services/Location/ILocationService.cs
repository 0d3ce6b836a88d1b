/*
 * Gets the device position asynchronously as latitude and longitude.
 */
using System.Threading.Tasks;
using Places.Models;

namespace Places.Services.Location
{
    public interface ILocationService
    {
        Task<ILocationResponse> GetPositionAsync();
    }
}
