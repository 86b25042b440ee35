/*
 * Builds every backend request address as a string from a base endpoint whose trailing slashes are
 * cut, so appended paths that start with a slash never double it. Query values and path parts are
 * percent-escaped, and numbers are formatted with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core.Location;
using MobileAlert.CategorySet;
using MobileAlert.PrivateConfiguration;

namespace MobileAlert.Common
{
    /// <summary>
    /// Builds the backend's addresses. Incidents and photos go to the organization's incidents
    /// endpoint where the category set names one, else to the backend endpoint.
    /// </summary>
    public class UrlRepository : IUrlRepository
    {
        private readonly string backendEndpoint;

        public UrlRepository(string backendEndpoint)
        {
            // A null endpoint fails at construction; a value ending in two slashes loses both.
            this.backendEndpoint = (backendEndpoint ?? throw new ArgumentNullException(nameof(backendEndpoint))).TrimEnd('/');
        }

        public string GetCategoriesSetRequestUrl(GeoLocation location, CultureInfo cultureInfo, double timeSpan, IEnumerable<PrivateConfigurationToken> tokens)
        {
            // Null tokens give an empty tokens parameter, and a token with no value leaves an
            // empty slot between commas; tokens "a b" and "c" give "a%20b,c".
            var tokenValues = string.Join(",", (tokens ?? Enumerable.Empty<PrivateConfigurationToken>())
                .Select(token => Uri.EscapeDataString(token.TokenValue ?? string.Empty)));
            // Invariant culture keeps a latitude of 46.5 as "46.5" even where the device culture
            // writes "46,5".
            return string.Format(CultureInfo.InvariantCulture,
                "{0}/api/categorysets?latitude={1}&longitude={2}&culture={3}&timeSpan={4}&tokens={5}",
                backendEndpoint, location.Latitude, location.Longitude, Uri.EscapeDataString(cultureInfo.Name), timeSpan, tokenValues);
        }

        public string GetIncidentRequestUrl(string privateCode, Organization organization)
        {
            var url = IncidentsEndpoint(organization) + "/api/incidents";
            // A null or empty private code adds no query.
            return string.IsNullOrEmpty(privateCode) ? url : url + "?privateCode=" + Uri.EscapeDataString(privateCode);
        }

        public string GetIncidentPhotoRequestUrl(string guid, Organization organization)
        {
            return IncidentsEndpoint(organization) + "/api/incidents/photos/" + Uri.EscapeDataString(guid);
        }

        public string GetPhoneNumberDeleteRequestUrl(string phone)
        {
            return backendEndpoint + "/api/phonenumbers/" + Uri.EscapeDataString(phone);
        }

        private string IncidentsEndpoint(Organization organization)
        {
            var endpoint = organization?.Endpoints?.ApiIncidents;
            // The organization's endpoint is trimmed like the base. A missing organization,
            // missing endpoints or an empty value all fall back to the base.
            return string.IsNullOrEmpty(endpoint) ? backendEndpoint : endpoint.TrimEnd('/');
        }
    }
}
