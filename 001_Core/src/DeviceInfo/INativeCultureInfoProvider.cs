/*
 * Contract for getting the culture configured on the device itself.
 */
using System.Globalization;

namespace Core.DeviceInfo
{
    public interface INativeCultureInfoProvider
    {
        CultureInfo GetCultureInfoFromDevice();
    }
}
