/*
 * Token-refresh payload; JsonProperty gives Json.NET the snake_case keys refresh_token,
 * grant_type, client_id and client_secret.
 */
namespace IlRifiutologo
{
    using Newtonsoft.Json;

    public class RefreshTokenRequest
    {
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }
    }
}
