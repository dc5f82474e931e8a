/*
 * Reuses the fixed collection point map element unchanged, except for its own pin icon, filter
 * icon and color strings.
 */
namespace IlRifiutologo
{
    public class FarmaciMapElement : PuntoDiRaccoltaFissoMapElement
    {
        public FarmaciMapElement(PuntoDiRaccoltaFisso puntoDiRaccolta) : base(puntoDiRaccolta) { }

        public override string PinIcon => "pin_farmaci";
        
        public override string FilterIcon => "filtro_farmaci";
        
        public override string Color => "#ff3e29";
    }
}
