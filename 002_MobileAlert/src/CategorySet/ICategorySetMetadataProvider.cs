/*
 * Contract for fetching category-set metadata items asynchronously for a location, a culture and a
 * set of private configuration tokens.
 */
using Core.Location;
using MobileAlert.PrivateConfiguration;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace MobileAlert.CategorySet
{
    public interface ICategorySetMetadataProvider
    {
        Task<IEnumerable<CategorySetMetadataItem>> GetCategoriesMetadataAsync(GeoLocation location, CultureInfo cultureInfo, IEnumerable<PrivateConfigurationToken> tokens);
    }
}
