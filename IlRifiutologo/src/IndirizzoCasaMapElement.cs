/*
 * Map element for the user's home position. It has a fixed title, name and pin icon, and no
 * subtitle, link, phone number, filter icon or color.
 */
using System;

namespace IlRifiutologo
{
    public class IndirizzoCasaMapElement : IMapElement
    {
        /// <summary>
        /// This is a public mutable field, and Latitude and Longitude read it on every access, so
        /// assigning a new Position moves the element.
        /// </summary>
        public Xamarin.Forms.Maps.Position Address;

        public IndirizzoCasaMapElement(Xamarin.Forms.Maps.Position address)
        {
            this.Address = address;
        }

        public ElementMapType Type => ElementMapType.IndirizzoCasa;
        public double Latitude => Address.Latitude;
        public double Longitude => Address.Longitude;
        public string Subtitle => null;
        public string Title => "Posizione casa";
        public string Link => null;
        public string PhoneNumber => null;

        public string PinIcon => "pin_posizione";

        public string FilterIcon => null;

        public string Name => "Posizione casa";

        public string Color => null;
    }
}
