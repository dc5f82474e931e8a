/*
 * Time slot with start and end times, display text and a count of remaining places.
 */
using System;

namespace IlRifiutologo
{
    public class FasciaOraria
    {
        public DateTime OraInizio { get; set; }
        
        public DateTime OraFine { get; set; }
        
        public string Orario { get; set; }
        
        public int PostiRimanenti { get; set; }
    }
}
