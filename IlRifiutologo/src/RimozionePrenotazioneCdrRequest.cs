/*
 * Internal payload carrying only the IdPrenotazione of the booking to remove.
 */
namespace IlRifiutologo
{
    internal class RimozionePrenotazioneCdrRequest
    {
        public int IdPrenotazione { get; set; }
    }
}
