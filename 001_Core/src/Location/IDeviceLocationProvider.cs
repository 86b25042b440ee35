/*
 * Contract for reading the current location from the device once.
 */
using System.Threading.Tasks;

namespace Core.Location
{
    public interface IDeviceLocationProvider
    {
        Task<GeoLocation> GetLocationFromDevice();
    }
}
