/*
 * Alert subscription keyed by application and device ids, with address ids, an optional category
 * id, a business flag and an integer hour count.
 */
using System; 

namespace IlRifiutologo.Net
{ 
    public class SubscribeAlertRequest 
    { 
        public string ApplicationId { get; set; } 
        public string DeviceId { get; set; } 
        public int IdComune { get; set; } 
        public int IdIndirizzo { get; set; } 
        public int? IdCivico { get; set; }
        public int? IdCategoriaAzienda { get; set; } 
        public bool IsBusiness { get; set; } 
        public int NumeroOrePrimaDaSegnalare { get; set; } 
    } 
}
