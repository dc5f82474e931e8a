/*
 * Map element adapter over an IsolaInterrata. Subtitle and coordinates are read from the wrapped
 * record on each access. Title, name, icons and color are fixed strings, and link and phone are
 * null.
 */
namespace IlRifiutologo
{
    public class IsolaInterrataMapElement : IMapElement
    {
        public IsolaInterrataMapElement(IsolaInterrata isola)
        {
            _isola = isola;
        }

        /// <summary>
        /// Held for the element's lifetime and exposed as Isola, so callers can reach the full
        /// record.
        /// </summary>
        private readonly IsolaInterrata _isola;

        public ElementMapType Type => ElementMapType.IsoleInterrate;

        public string Title => "Isola interrata";

        public string Subtitle => Isola.Indirizzo;

        public double Latitude => Isola.Latitudine;

        public double Longitude => Isola.Longitudine;

        public string Link => null;

        public string PhoneNumber => null;

        public string PinIcon => "pin_mini_isole";
        
        public string FilterIcon => "filtro_mini_isole";

        public string Name => "Isola interrata";

        public string Color => "#7E009E";

        public IsolaInterrata Isola => _isola;
    }
}
