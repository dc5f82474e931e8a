/*
 * Reuses the fixed collection point map element unchanged, except for its own pin icon, filter
 * icon and color strings.
 */
namespace IlRifiutologo
{
    public class AbitiMapElement : PuntoDiRaccoltaFissoMapElement
    {
        public AbitiMapElement(PuntoDiRaccoltaFisso puntoDiRaccolta) : base(puntoDiRaccolta) { }

        public override string PinIcon => "pin_abiti";
        
        public override string FilterIcon => "filtro_abiti";
        
        public override string Color => "#C47714";
    }
}
