/*
 * Reuses the fixed collection point map element unchanged, except for its own pin icon, filter
 * icon and color strings.
 */
namespace IlRifiutologo
{
    public class OlioMapElement : PuntoDiRaccoltaFissoMapElement
    {
        public OlioMapElement(PuntoDiRaccoltaFisso puntoDiRaccolta) : base(puntoDiRaccolta) { }

        public override string PinIcon => "pin_oli";
        
        public override string FilterIcon => "filtro_olio";
        
        public override string Color => "#a09400";
    }
}
