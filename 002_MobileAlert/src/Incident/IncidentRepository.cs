/*
 * Sends incident data to the server. The incident goes as a JSON POST through HttpClient, a photo
 * goes as a compressed upload through HttpWebRequest, and a phone number is removed with a DELETE.
 * URLs come from the injected URL repository. Every method returns a bool for success and catches
 * exceptions inside its request block, logging them instead of throwing. The URL is built before
 * that block, so failures there still reach the caller.
 */
using MobileAlert.CategorySet;
using MobileAlert.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EZCompress1.Plugin.Abstractions;

namespace MobileAlert.Incident
{
    public class IncidentRepository : IIncidentRepository
    {
        /// <summary>
        /// This 45-second limit is the cancellation timeout for creating an incident and the
        /// request timeout for photos. Deleting a phone number does not use it.
        /// </summary>
        private const int CancellationTimeMs = 45_000;


        private readonly HttpClient httpClient;
        private readonly IUrlRepository urlRepository;
        private readonly JsonSerializer jsonSerializer;
        private readonly IEZCompress1 imageCompressor;

        public IncidentRepository(HttpClient httpClient, IUrlRepository urlRepository, JsonSerializer jsonSerializer, IEZCompress1 imageCompressor)
        {
            this.httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            this.urlRepository = urlRepository ?? throw new ArgumentNullException(nameof(urlRepository));
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
            this.imageCompressor = imageCompressor ?? throw new ArgumentNullException(nameof(imageCompressor));
        }

        public async Task<bool> CreateIncidentAsync(Incident incident)
        {
            Log.Information("Creating incident");
            // This sits outside the try, so a null Category or a URL the Uri constructor rejects
            // throws to the caller instead of returning false.
            var requestUri = new Uri(urlRepository.GetIncidentRequestUrl(incident.Category.PrivateCode, incident.Organization));
            var cts = new CancellationTokenSource(CancellationTimeMs);
            var token = cts.Token;
            try
            {
                // The injected serializer is used so its settings shape the JSON body.
                var serializedIncident = JObject.FromObject(incident, jsonSerializer).ToString();
                var content = new StringContent(serializedIncident, Encoding.UTF8, "application/json");
                var result = await httpClient.PostAsync(requestUri, content, token);
                // Only 201 Created counts as success, so a 200 OK also returns false.
                if (result.StatusCode != HttpStatusCode.Created)
                {
                    Log.Information("Incident not created, wrong status code returned from server.");
                    return false;
                }

                Log.Information("Incident created");
                return true;
            }
            catch (Exception e)
            {
                Log.Error("{e}", e);
                return false;
            }
        }

        public bool CreatePhoto(string photoPath, string photoGuid, Organization organization)
        {
            Log.Information("Creating incident photo");
            var request = (HttpWebRequest)WebRequest.Create(urlRepository.GetIncidentPhotoRequestUrl(photoGuid, organization));
            request.Method = "POST";
            // With write buffering turned off, HttpWebRequest needs ContentLength set before
            // GetRequestStream, which is why the length is assigned from the compressed stream
            // first.
            request.AllowWriteStreamBuffering = false;
            request.ContentType = "application/json";
            request.Timeout = CancellationTimeMs;

            try
            {
                Log.Information("Compressing incident photo");
                using (var fs = new FileStream(photoPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var compressedStream = imageCompressor.compressImage(fs, 50);
                    // The full Length of the compressed stream is declared, so the copy below must
                    // deliver exactly that many bytes.
                    request.ContentLength = compressedStream.Length;

                    using (var requestBody = request.GetRequestStream())
                    {
                        compressedStream.CopyTo(requestBody);
                    }
                }
                Log.Information("Incident photo compressed");

                Log.Information("Sending photo");
                // GetResponse throws a WebException on error status codes, which the catch turns
                // into false.
                using (var response = request.GetResponse())
                using (var responseStream = response.GetResponseStream())
                using (var sr = new StreamReader(responseStream))
                {
                    // The server echoes the photo id, possibly as a quoted JSON string. Quotes are
                    // stripped, and the id must then match photoGuid exactly and case-sensitively.
                    // For example, a reply of "abc" with quotes becomes abc, which matches
                    // photoGuid abc.
                    var result = sr.ReadToEnd().Replace("\"", "");
                    Log.Information("Photo sent");
                    return result.Equals(photoGuid);
                }
            }
            catch (Exception e)
            {
                Log.Error("{e}", e);
                return false;
            }
        }

        public async Task<bool> DeletePhoneNumberFromAllIncidentsAsync(string phoneNumber)
        {
            var requestUri = new Uri(urlRepository.GetPhoneNumberDeleteRequestUrl(phoneNumber));

            try
            {
                // No token is passed, so only the HttpClient's own timeout limits this call. Any
                // status other than 200, 204 included, returns false.
                var result = await httpClient.DeleteAsync(requestUri);

                return result.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception e)
            {
                Log.Error("{e}", e);
                return false;
            }
        }
    }
}
