/*
 * Profile fields of the logged-in user, mapped by JsonProperty to camelCase keys such as
 * codiceFiscale and codiceContratto. All values are strings, and a key missing from the JSON
 * leaves its property null.
 */
namespace IlRifiutologo
{
    using Newtonsoft.Json;

    public class UserInfo
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("nominativo")]
        public string Nominativo { get; set; }

        [JsonProperty("codiceFiscale")]
        public string CodiceFiscale { get; set; }

        [JsonProperty("cellulare")]
        public string Cellulare { get; set; }

        [JsonProperty("codiceContratto")]
        public string CodiceContratto { get; set; }

        [JsonProperty("codiceCliente")]
        public string CodiceCliente { get; set; }
    }
}
