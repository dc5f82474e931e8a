/*
 * Map element built from a Position plus an optional title and pin icon, always typed as
 * IndirizzoCasa. Title and Name both return the title, while link, phone, subtitle, filter icon
 * and color are null.
 */
using System;
using Xamarin.Forms.Maps;

namespace IlRifiutologo
{
    public class GenericMapElement : IMapElement
    {
        public GenericMapElement(Position address, string titolo = "Pin generico", string pinIcon = "pin")
        {
            Address = address;
            _titolo = titolo;
            _pinIcon = pinIcon;
        }

        /// <summary>
        /// Public mutable field: Latitude and Longitude read it on every call, so replacing it
        /// moves the element.
        /// </summary>
        public Position Address;
        private string _titolo;
        private string _pinIcon;

        public ElementMapType Type => ElementMapType.IndirizzoCasa;
        public double Latitude => Address.Latitude;

        public double Longitude => Address.Longitude;

        public string Subtitle => null;

        public string Title => _titolo;

        public string Link => null;

        public string PhoneNumber => null;

        public string PinIcon => _pinIcon;

        public string FilterIcon => null;

        public string Name => _titolo;

        public string Color => null;
    }
}
