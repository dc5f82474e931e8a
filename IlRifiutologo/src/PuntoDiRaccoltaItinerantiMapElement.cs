/*
 * Map element adapter over a PuntoDiRaccoltaItinerante. Title, subtitle and coordinates read the
 * record on every access, so later edits to it show through. Icons, color, Name and Type are
 * fixed, and Link and PhoneNumber are null.
 */
namespace IlRifiutologo
{
    public class PuntoDiRaccoltaItinerantiMapElement : IMapElement
    {
        public PuntoDiRaccoltaItinerantiMapElement(PuntoDiRaccoltaItinerante puntoDiRaccolta)
        {
            _puntoDiRaccolta = puntoDiRaccolta;
        }

        private readonly PuntoDiRaccoltaItinerante _puntoDiRaccolta;

        public ElementMapType Type => ElementMapType.PuntiRaccoltaItineranti;

        public string Title => PuntoDiRaccolta.Nome;

        public string Subtitle => PuntoDiRaccolta.Indirizzo;

        public double Latitude => PuntoDiRaccolta.Latitudine;

        public double Longitude => PuntoDiRaccolta.Longitudine;

        public string Link => null;

        public string PhoneNumber => null;

        public string PinIcon => "pin_itineranti";
        
        public string FilterIcon => "filtro_itineranti";

        public string Name => "pdr";

        public string Color => "#18B883";

        /// <summary>
        /// Exposes the wrapped record so callers can reach its Aperture, Chiusure and Note, which
        /// this adapter does not surface.
        /// </summary>
        public PuntoDiRaccoltaItinerante PuntoDiRaccolta => _puntoDiRaccolta;
    }
}
