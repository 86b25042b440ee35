/*
 * Contract for reading the current device's platform and idiom.
 */
namespace Core.DeviceInfo
{
    public interface IDeviceInfoProvider
    {
        DeviceInfo GetDeviceInfo();
    }
}
