/*
 * Coordinate pair, latitude and longitude as doubles, for an availability query.
 */
namespace IlRifiutologo.Net
{ 
    public class GetAvailableServicesRequest
    { 
        public double Latitude { get; set; } 
        public double Longitude { get; set; } 
    } 
}
