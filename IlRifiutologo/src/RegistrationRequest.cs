/*
 * Plain data for a registration: credentials, contact and identity fields, customer and contract
 * codes, ApplicationId and TipoRegistrazione. Without JsonProperty attributes, Json.NET uses these
 * C# names as keys.
 */
namespace IlRifiutologo
{
    public class RegistrationRequest
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string Email { get; set; }

        public string Nominativo { get; set; }

        public string CodiceFiscale { get; set; }

        public string Cellulare { get; set; }

        public string CodiceCliente { get; set; }

        public string CodiceContratto { get; set; }

        public string ApplicationId { get; set; }

        public string TipoRegistrazione { get; set; }
    }
}
