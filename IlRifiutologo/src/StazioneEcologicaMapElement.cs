/*
 * Adapts a StazioneEcologica to IMapElement so a station can be shown as a map pin. Coordinates,
 * title and subtitle are read from the wrapped station on each access. Type, icons, name and color
 * are fixed for every station, and Link and PhoneNumber return null.
 */
namespace IlRifiutologo
{
    public class StazioneEcologicaMapElement : IMapElement
    {
        /// <summary>
        /// A public field, not a property. The coordinate, title and subtitle getters dereference
        /// it, so a null station makes them throw NullReferenceException.
        /// </summary>
        public StazioneEcologica Stazione;
        public StazioneEcologicaMapElement(StazioneEcologica stazione)
        {
            Stazione = stazione;
        }

        public ElementMapType Type
        {
            get { return ElementMapType.StazioniEcologiche; }
        }
        public double Latitude
        {
            get { return Stazione.Latitudine; }
        }
        public double Longitude
        {
            get { return Stazione.Longitudine; }
        }

        public string Subtitle
        {
            get { return Stazione.Indirizzo; }
        }

        public string Title
        {
            get { return Stazione.Nome; }
        }

        public string Link
        {
            get { return null; }
        }

        public string PhoneNumber
        {
            get { return null; }
        }
        public string PinIcon
        {
            get { return "pin_staz_eco"; }
        }
        public string FilterIcon
        {
            get { return "filtro_staz_eco"; }
        }
        public string Name
        {
            get { return "staz_eco"; }
        }
        public string Color
        {
            // A hex RGB color string, the same for every station.
            get { return "#498106"; }
        }
    }
}
