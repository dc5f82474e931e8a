namespace IlRifiutologo
{
    /// <summary>
    /// Card activation payload; every field is a plain string with no validation.
    /// </summary>
    public class ActivateCardRequest
    {
        public string ApplicationId { get; set; }

        public string DeviceId { get; set; }

        public string CardNumber { get; set; }

        public string Description { get; set; }

        public string CodiceFiscale { get; set; }
    }
}
