/*
 * Declares a read-only contract for an element placed on a map: its kind from ElementMapType,
 * coordinates as doubles and several display strings.
 */
namespace IlRifiutologo
{
    public interface IMapElement
    {
        ElementMapType Type { get; }

        string Title { get; }

        string Subtitle { get; }

        /// <summary>
        /// The interface sets no range or unit for Latitude and Longitude.
        /// </summary>
        double Latitude { get; }

        double Longitude { get; }
        string Link { get; }
        string PhoneNumber { get; }
        string PinIcon { get; }
        string FilterIcon { get; }
        string Name { get; }

        string Color { get; }
    }
}
