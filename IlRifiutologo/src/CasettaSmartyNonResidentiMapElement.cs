/*
 * Fixed collection point map element. It keeps title, subtitle, coordinates and type from its base
 * and overrides only the pin icon, filter icon and color.
 */
namespace IlRifiutologo
{
    public class CasettaSmartyNonResidentiMapElement : PuntoDiRaccoltaFissoMapElement
    {
        public CasettaSmartyNonResidentiMapElement(PuntoDiRaccoltaFisso puntoDiRaccolta) : base(puntoDiRaccolta) { }
        public override string PinIcon => "pin_casetta_smarty_non_residenti";
        public override string FilterIcon => "filtro_casetta_smarty_non_residenti";
        public override string Color => "#164000";
    }
}
