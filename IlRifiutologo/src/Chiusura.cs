/*
 * Closure period record holding start and end dates and a note.
 */
using System;

namespace IlRifiutologo
{
    public class Chiusura
    {
        public System.DateTime DataInizio { get; set; }
        public System.DateTime DataFine { get; set; }
        public string Note { get; set; }
    }
}
