/*
 * Supplies CultureInfo.CurrentCulture, the current thread's culture, read again on each call.
 */
using System.Globalization;

namespace MobileAlert.DeviceData
{
    public class DeviceCultureInfoProvider : ICultureInfoProvider
    {
        public CultureInfo GetCultureInfo()
        {
            return CultureInfo.CurrentCulture;
        }
    }
}
