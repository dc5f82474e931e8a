/*
 * Map element adapter that reads title, address, coordinates, link and phone from a wrapped Onlus
 * on each access. Pin icon, filter icon and color are virtual, so subclasses can restyle the
 * element while Type and Name stay fixed.
 */
namespace IlRifiutologo
{
    public class OnlusMapElement : IMapElement
    {
        private readonly Onlus _onlus;

        public OnlusMapElement(Onlus onlus)
        {
            _onlus = onlus;
        }

        public ElementMapType Type => ElementMapType.Onlus;

        public string Title => Onlus.Nome;

        public string Subtitle => Onlus.Indirizzo;

        public double Latitude => Onlus.Latitudine;

        public double Longitude => Onlus.Longitudine;

        public string Link => Onlus.Link;

        public string PhoneNumber => Onlus.NumeroTelefono;

        public virtual string PinIcon => "pin_onlus";

        public virtual string FilterIcon => "filtro_onlus";

        public string Name => "onlus";

        public virtual string Color => "#fcb900";

        public Onlus Onlus => _onlus;
    }
}
