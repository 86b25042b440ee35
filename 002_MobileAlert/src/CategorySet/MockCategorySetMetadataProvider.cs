using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Core.Location;
using MobileAlert.Common;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using MobileAlert.PrivateConfiguration;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Provide mock categories set metadata.
    /// </summary>
    public class MockCategorySetMetadataProvider : ICategorySetMetadataProvider
    {
        /// <summary>
        /// Method to retrieve categories set.
        /// </summary>
        /// <param name="location"> User location.</param>
        /// <param name="cultureInfo"> User culture.</param>
        /// <param name="tokens">List of private configurations.</param>
        /// <returns> Categories set. </returns>
        public async Task<IEnumerable<CategorySetMetadataItem>> GetCategoriesMetadataAsync(GeoLocation location, CultureInfo cultureInfo, IEnumerable<PrivateConfigurationToken> tokens)
        {
            // Builds 31 categories (ids 0 to 30) with empty icon strings, and both sets share this
            // same list instance.
            var categoriesList = new List<Category>();

            // Every mock set shares one privacy policy object. The inputs are ignored, so
            // location, culture and tokens may be anything.
            var privacyPolicy = new CategorySetPrivacyPolicy("fakeUrl", "0");

            for (int i = 0; i <= 30; i++)
            {
                categoriesList.Add(new Category(i, $"mock_{i}", string.Empty, null, i, null));
            }

            var categorySets = new List<CategorySetMetadataItem>() { new CategorySetMetadataItem(1, "1", categoriesList, 1, "Demko 1", privacyPolicy), new CategorySetMetadataItem(2, "2", categoriesList, 2, "Demko 2", privacyPolicy) };

            // Task.FromResult completes at once, so this method never yields.
            return await Task.FromResult(categorySets);
        }

    }
}
