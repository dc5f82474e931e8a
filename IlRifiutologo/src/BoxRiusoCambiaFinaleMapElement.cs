/*
 * Onlus map element whose only changes are its own pin icon, filter icon and color strings.
 */
namespace IlRifiutologo
{
    public class BoxRiusoCambiaFinaleMapElement : OnlusMapElement
    {
        public BoxRiusoCambiaFinaleMapElement(Onlus boxRiuso) : base(boxRiuso) { }

        public override string PinIcon => "pin_box_riuso";

        public override string FilterIcon => "filtro_box_riuso";

        public override string Color => "#2a861e";
    }
}
