/*
 * Fetches category set metadata over HTTP for a location and culture. The URL repository builds
 * the request URL from the location, the culture, the current time span and the private
 * configuration tokens. The JSON body is deserialized into metadata items, and each set's private
 * code is copied onto its categories. A non-success status or a JSON null gives an empty list,
 * while null arguments, the timeout, network errors and malformed JSON reach the caller as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Core.Location;
using MobileAlert.Common;
using MobileAlert.PrivateConfiguration;
using Newtonsoft.Json;
using Serilog;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Class get categories from api.
    /// </summary>
    public class WebCategorySetMetadataProvider : ICategorySetMetadataProvider
    {
        /// <summary>
        /// 45000 ms, which is 45 seconds, is the limit on the whole GET through the cancellation
        /// token.
        /// </summary>
        private const int CancellationTimeMs = 45000;

        private readonly HttpClient httpClient;

        private readonly IUrlRepository urlRepository;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="httpClient"> Http client.</param>
        /// <param name="urlRepository"> Url repository.</param>
        public WebCategorySetMetadataProvider(HttpClient httpClient, IUrlRepository urlRepository)
        {
            this.httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            this.urlRepository = urlRepository ?? throw new ArgumentNullException(nameof(urlRepository));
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
            if (location == null)
            {
                Log.Information("Location is null");
                throw new ArgumentNullException(nameof(location));
            }

            if (cultureInfo == null)
            {
                Log.Information("Culture info is null");
                throw new ArgumentNullException(nameof(cultureInfo));
            }

            HttpResponseMessage response = null;
            IEnumerable<CategorySetMetadataItem> categorySetMetadataItems = null;

            string endpoint = urlRepository.GetCategoriesSetRequestUrl(location, cultureInfo, Time.GetTimeSpan(), tokens);

            // Once 45 seconds pass, the token cancels GetAsync, which then throws instead of
            // returning a response.
            var cts = new CancellationTokenSource(CancellationTimeMs);
            response = await httpClient.GetAsync(new Uri(endpoint), cts.Token);

            // Error responses are not read; any status outside 200–299 returns an empty list.
            if (!response.IsSuccessStatusCode)
            {
                return new List<CategorySetMetadataItem>();
            }

            // A body of literal "null" deserializes to null, which the next check turns into an
            // empty list.
            categorySetMetadataItems = JsonConvert.DeserializeObject<IEnumerable<CategorySetMetadataItem>>(await response.Content.ReadAsStringAsync());

            if (categorySetMetadataItems == null)
            {
                return new List<CategorySetMetadataItem>();
            }

            // If a set has PrivateCode "A", every category in that set gets "A", so each category
            // carries the code of its own set.
            foreach (var categorySet in categorySetMetadataItems)
            {
                categorySet.Categories.ForEach(category => category.PrivateCode = categorySet.PrivateCode);
            }

            return categorySetMetadataItems ?? new List<CategorySetMetadataItem>();
        }
    }
}
