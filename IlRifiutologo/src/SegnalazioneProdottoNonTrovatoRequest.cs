/*
 * Holds a Rifiuto text and the DeviceOs it was reported from.
 */
namespace IlRifiutologo
{
    public class SegnalazioneProdottoNonTrovatoRequest
    {
        public string Rifiuto { get; set; }

        public string DeviceOs { get; set; }
    }
}
