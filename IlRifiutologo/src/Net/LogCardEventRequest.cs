/*
 * Log entry for a card event, holding a message, a type code and details of the app and device.
 * DataOra and IdSessione have internal setters, so only code in this assembly can fill them.
 */
using IlRifiutologo.Net;
using System; 

namespace IlRifiutologo.Net 
{ 
    class LogCardEventRequest 
    { 
        public string Message { get; set; } 
        public string CardNumber { get; set; } 
        public DateTime DataOra { get; internal set; } 
        public string IdSessione { get; internal set; } 
        public int Tipo { get; set; } 
        public string ApplicationId { get; set; } 
        public string DeviceOS { get; set; } 
        public string VersioneApp { get; set; } 
        public string NomeDevice { get; set; } 
        public string VersioneSistemaOperativo { get; set; } 
    } 
}
