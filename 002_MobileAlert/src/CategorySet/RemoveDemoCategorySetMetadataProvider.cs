using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Core.Location;
using MobileAlert.PrivateConfiguration;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Remove the world demo sets from set categories when more than one set is available.
    /// </summary>
    public class RemoveDemoCategorySetMetadataProvider : ICategorySetMetadataProvider
    {
        /// <summary>
        /// Decorator: any ICategorySetMetadataProvider can be wrapped, not only the web one.
        /// </summary>
        private readonly ICategorySetMetadataProvider webCategorySetMetadataProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="webCategorySetMetadataProvider">Web category set metadata provider.</param>
        public RemoveDemoCategorySetMetadataProvider(ICategorySetMetadataProvider webCategorySetMetadataProvider)
        {
            this.webCategorySetMetadataProvider = webCategorySetMetadataProvider ?? throw new ArgumentNullException(nameof(webCategorySetMetadataProvider));
        }

        /// <summary>
        /// Method to retrieve categories set.
        /// </summary>
        /// <param name="location"> User location.</param>
        /// <param name="cultureInfo"> User culture.</param>
        /// <param name="tokens">List of private configurations.</param>
        /// <returns> Categories set. </returns>
        public async Task<IEnumerable<CategorySetMetadataItem>> GetCategoriesMetadataAsync(GeoLocation location, CultureInfo cultureInfo, IEnumerable<PrivateConfigurationToken> tokens)
        {
            var categorySetMetadataItems = (await webCategorySetMetadataProvider.GetCategoriesMetadataAsync(location, cultureInfo, tokens)).ToList();

            // Filtering happens only when there is more than one set, so a lone "World Demo" set
            // is still returned. If every set is a demo, the result is empty. The match is
            // case-sensitive, and a null CustomerName throws.
            return categorySetMetadataItems.Count > 1 ? categorySetMetadataItems.Where(item => !item.CustomerName.Contains("World Demo")).AsEnumerable() : categorySetMetadataItems;
        }
    }
}
