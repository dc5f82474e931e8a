/*
 * Biomass request payload with a Guid? ApplicationId. The counts are plain ints, so unset counts
 * serialize as 0.
 */
namespace IlRifiutologo
{
    using System;

    public class SendRequestBioMasseRequest
    {
        public string IdUtente { get; set; }

        public Guid? ApplicationId { get; set; }

        public int NumeroBidoni { get; set; }

        public int NumeroFascine { get; set; }

        public int NumeroSacchi { get; set; }
    }
}
