/*
 * Reuses the fixed collection point map element unchanged, except for its own pin icon, filter
 * icon and color strings.
 */
namespace IlRifiutologo
{
    public class RaeeMapElement : PuntoDiRaccoltaFissoMapElement
    {
        public RaeeMapElement(PuntoDiRaccoltaFisso puntoDiRaccolta) : base(puntoDiRaccolta) { }
 
        public override string PinIcon => "pin_raee";
        public override string FilterIcon => "filtro_raee";
        public override string Color => "#62211d";
    }
}
