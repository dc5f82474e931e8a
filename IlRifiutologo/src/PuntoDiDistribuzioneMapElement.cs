/*
 * Map element adapter over a PuntoDiDistribuzione. Title, phone and coordinates are read from the
 * record, icons, color, Name and Type are fixed, and Link is always null.
 */
namespace IlRifiutologo
{
    public class PuntoDiDistribuzioneMapElement : IMapElement
    {
        public PuntoDiDistribuzioneMapElement(PuntoDiDistribuzione puntoDiDistribuzione)
        {
            _puntoDiDistribuzione = puntoDiDistribuzione;
        }

        private readonly PuntoDiDistribuzione _puntoDiDistribuzione;

        public ElementMapType Type => ElementMapType.PuntiDiDistribuzione;

        public string Title => PuntoDiDistribuzione.Nome;

        /// <summary>
        /// Unlike the other adapters here, this subtitle falls back to an empty string, so a
        /// missing address yields "" rather than null.
        /// </summary>
        public string Subtitle => PuntoDiDistribuzione.Indirizzo ?? "";

        public double Latitude => PuntoDiDistribuzione.Latitudine;

        public double Longitude => PuntoDiDistribuzione.Longitudine;

        public string Link => null;

        public string PhoneNumber => PuntoDiDistribuzione.NumeroTelefono;

        public string PinIcon => "pin_uffici";

        public string FilterIcon => "filtro_uffici";

        public string Name => "pdd";

        public string Color => "#355EDB";

        public PuntoDiDistribuzione PuntoDiDistribuzione => _puntoDiDistribuzione;
    }
}
