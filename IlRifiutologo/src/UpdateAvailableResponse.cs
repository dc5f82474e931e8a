/*
 * Service flags for maintenance, an optional update and a required update, plus the UrlStore
 * address.
 */
namespace IlRifiutologo
{
    public class UpdateAvailableResponse
    {
        public bool MaintenanceActive { get; set; }
        
        public bool UpdateAvailable { get; set; }
        
        public bool UpdateRequired { get; set; }
        
        public string UrlStore { get; set; }
    }
}
