/*
 * Builds request URL strings for category-set lookup, incident creation, incident photos and
 * phone-number deletion. The category-set URL combines a location, a culture, a time span value
 * and private configuration tokens.
 */
using Core.Location;
using MobileAlert.CategorySet;
using MobileAlert.PrivateConfiguration;
using System.Collections.Generic;
using System.Globalization;

namespace MobileAlert.Common
{
    public interface IUrlRepository
    {
        string GetCategoriesSetRequestUrl(GeoLocation location, CultureInfo cultureInfo, double timeSpan, IEnumerable<PrivateConfigurationToken> tokens);

        string GetIncidentRequestUrl(string privateCode, Organization organization);

        string GetIncidentPhotoRequestUrl(string guid, Organization organization);

        string GetPhoneNumberDeleteRequestUrl(string phone);
    }
}
