/*
 * Request fields for fetching data: a required IdComune, nullable IdZona and IdCivico, a business
 * flag and a last-update time.
 */
using System;

namespace IlRifiutologo.Net
{
    public class GetDataRequest 
    { 
        public int IdComune { get; set; }
        public int? IdZona { get; set; }
        public int? IdCivico { get; set; }
        public bool IsBusiness { get; set; }
        public DateTime DataUltimoAggiornamento { get; set; }
    } 
}
