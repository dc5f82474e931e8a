/*
 * Token data from a login or refresh, with snake_case keys mapped by JsonProperty.
 */
namespace IlRifiutologo
{
    using System;
    using Newtonsoft.Json;

    public class UserLoginInfo
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Declared as object, so any JSON shape for scope deserializes without error.
        /// </summary>
        [JsonProperty("scope")]
        public object Scope { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Has no JsonProperty and is not derived from ExpiresIn here, so it stays default unless
        /// set elsewhere or sent as ExpireDate.
        /// </summary>
        public DateTime ExpireDate { get; set; }
    }
}
