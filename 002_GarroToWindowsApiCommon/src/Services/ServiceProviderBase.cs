/*
 * Shared HTTP layer for the API providers: a subclass calls GetAsync with a service, a path and a
 * query suffix, and the base adds the stored key, version and current language. SetLanguageCode
 * can change the language after construction, and the new code applies to every later call.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GarroTo.Windows.Api.Services
{
    /// <summary>
    /// Builds each request as {apiUrl}{service}/{version}/{path}?apikey=...&amp;language=... and reads
    /// the JSON answer. A 404 (an unknown key) gives null; any other failure throws.
    /// </summary>
    public abstract class ServiceProviderBase
    {
        private readonly string _apiKey;
        private readonly string _apiUrl;
        private readonly string _apiVersion;
        /// <summary>
        /// Not readonly, unlike the other fields, because SetLanguageCode replaces it.
        /// </summary>
        private string _languageCode;

        protected ServiceProviderBase(string apiKey, string apiUrl, string apiVersion, string languageCode)
        {
            _apiKey = apiKey;
            _apiUrl = apiUrl;
            _apiVersion = apiVersion;
            _languageCode = languageCode;
        }

        public void SetLanguageCode(string languageCode)
        {
            _languageCode = languageCode;
        }

        protected async Task<T> GetAsync<T>(string service, string path, string query = "")
        {
            // The query argument must begin with & because it is appended right after the language
            // pair; neither the key nor the language is escaped.
            var url = new Uri(_apiUrl + service + "/" + _apiVersion + "/" + path + "?apikey=" + _apiKey + "&language=" + _languageCode + query);
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(url))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return default(T);
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
