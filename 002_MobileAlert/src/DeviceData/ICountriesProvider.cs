/*
 * Supplies the collection of Country entries the app can offer.
 */
using System.Collections.Generic;

namespace MobileAlert.DeviceData
{
    public interface ICountriesProvider
    {
        IEnumerable<Country> GetCountries();
    }
}
