/*
 * Builds a DeviceInfo from the current Xamarin.Forms runtime platform and the name of the idiom
 * enum value.
 */
using Xamarin.Forms;

namespace Core.DeviceInfo
{
    public class DeviceInfoProvider : IDeviceInfoProvider
    {
        public DeviceInfo GetDeviceInfo()
        {
            return new DeviceInfo(Device.RuntimePlatform, Device.Idiom.ToString());
        }
    }
}
