/*
 * Base map element for fixed collection points. Type and Name are fixed, title, subtitle and
 * coordinates come from the record, and link and phone are null. PinIcon, FilterIcon and Color are
 * virtual, and the Abiti, Farmaci, Olio, Raee and CasettaSmarty subclasses override exactly these
 * three.
 */
namespace IlRifiutologo
{
    public class PuntoDiRaccoltaFissoMapElement : IMapElement
    {
        public PuntoDiRaccoltaFisso PuntoDiRaccoltaFisso { get; }

        public PuntoDiRaccoltaFissoMapElement(PuntoDiRaccoltaFisso puntoDiRaccolta)
        {
            PuntoDiRaccoltaFisso = puntoDiRaccolta;
        }

        public ElementMapType Type => ElementMapType.PuntiRaccoltaFissi;

        public string Title => PuntoDiRaccoltaFisso.Nome;

        public string Subtitle => PuntoDiRaccoltaFisso.Indirizzo;

        public double Latitude => PuntoDiRaccoltaFisso.Latitudine;

        public double Longitude => PuntoDiRaccoltaFisso.Longitudine;

        public string Link => null;

        public string PhoneNumber => null;

        public virtual string PinIcon => "pin_fissi";
        
        public virtual string FilterIcon => "filtro_fissi";

        public string Name => "pdrf";

        public virtual string Color => "#229fde";
    }
}
