namespace IlRifiutologo.Net
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// Client of the app's back end. Every call is a POST of one JSON object to
    /// {RIFIUTOLOGO_API_URL}/{method name}, answered with the JSON of the type the callers use.
    /// </summary>
    public static partial class TorbetroServices
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// The one setting that points the app at its back end.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL");
                if (string.IsNullOrEmpty(url))
                {
                    throw new InvalidOperationException("RIFIUTOLOGO_API_URL is not set");
                }

                return url.TrimEnd('/');
            }
        }

        /// <summary>
        /// Posts the request; a status other than success throws the HttpRequestException of
        /// EnsureSuccessStatusCode, whose message carries the status, e.g. "404 (Not Found)".
        /// </summary>
        private static async Task<string> PostAsync(string method, object request, string token = null)
        {
            using (var message = new HttpRequestMessage(HttpMethod.Post, $"{BaseUrl}/{method}"))
            {
                message.Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                if (!string.IsNullOrEmpty(token))
                {
                    message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }

                using (var response = await Client.SendAsync(message))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                    return body;
                }
            }
        }

        private static async Task<T> PostAsync<T>(string method, object request, string token = null)
        {
            string body = await PostAsync(method, request, token);
            return string.IsNullOrWhiteSpace(body) ? default(T) : JsonConvert.DeserializeObject<T>(body);
        }

        private static bool IsNotFound(HttpRequestException ex)
        {
            return ex.StatusCode == HttpStatusCode.NotFound;
        }
    }
}
