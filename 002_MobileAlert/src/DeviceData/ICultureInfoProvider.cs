/*
 * Supplies a CultureInfo, the type passed into category-set metadata and URL requests.
 */
using System.Globalization;

namespace MobileAlert.DeviceData
{
    public interface ICultureInfoProvider
    {
        CultureInfo GetCultureInfo();
    }
}
