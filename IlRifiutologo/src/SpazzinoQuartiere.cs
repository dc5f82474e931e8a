/*
 * Describes the area's SpazzinoQuartiere service: a flag, a contact email, an image and three
 * texts.
 */
namespace IlRifiutologo
{
    using Newtonsoft.Json;

    public class SpazzinoQuartiere
    {
        /// <summary>
        /// Json.NET reads and writes this flag through BoolConverter instead of its default bool
        /// handling.
        /// </summary>
        [JsonConverter(typeof(BoolConverter))]
        public bool HasSpazzinoQuartiere { get; set; }

        public string EmailSpazzino { get; set; }

        public string Immagine { get; set; }

        public string Testo { get; set; }

        public string TestoSegnalazione { get; set; }

        public string TestoForm { get; set; }
    }
}
