/*
 * Login payload whose JsonProperty attributes fix the wire keys, such as grant_type and client_id,
 * apart from the C# names.
 */
namespace IlRifiutologo
{
    using Newtonsoft.Json;

    public class LoginRequest
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("applicationId")]
        public string ApplicationId { get; set; }

        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        /// <summary>
        /// Only code in this assembly can assign it, while the public getter still lets it
        /// serialize under client_secret.
        /// </summary>
        [JsonProperty("client_secret")]
        public string ClientSecret { get; internal set; }
    }
}
