namespace IlRifiutologo
{
    /// <summary>
    /// The counts are nullable, so any of them can be left unset.
    /// </summary>
    public class BiomasseSendRequestRequest
    {
        public string IdUtente { get; set; }

        public int? NumeroBidoni { get; set; }

        public int? NumeroFascine { get; set; }

        public int? NumeroSacchi { get; set; }

        public string ApplicationId { get; set; }
    }
}
