/*
 * Request data with contact fields, address ids and a list of product ids. IdProdotti starts as an
 * empty list, so ids can be added without a null check; IsSfalci is an int, and IdCivico is
 * nullable unlike IdIndirizzo.
 */
using System; 
using System.Collections.Generic; 

namespace IlRifiutologo.Net 
{ 
    class PrenotazioneRitiroRequest 
    { 
        public String Nominativo { get; set; } 
        public String CodiceFiscale { get; set; }
        public String Telefono { get; set; } 
        public int IsSfalci { get; set; } 
        public int IdComune { get; set; } 
        public int IdIndirizzo { get; set; } 
        public String Civico { get; set; } 
        public String Frazione { get; set; } 
        public String Note { get; set; } 
        public int? IdCivico { get; set; } 
        public List<int> IdProdotti { get; set; } = new List<int>(); 
    } 
}
