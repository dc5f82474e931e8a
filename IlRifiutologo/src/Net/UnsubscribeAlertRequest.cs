/*
 * Names a subscription to remove by application id and device id.
 */
using System; 

namespace IlRifiutologo.Net 
{ 
    public class UnsubscribeAlertRequest 
    { 
        public string ApplicationId { get; set; }
        public string DeviceId { get; set; }
    } 
}
