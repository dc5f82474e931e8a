/*
 * Opening-hours entry: a day number, start and end times kept as strings, and a validity period
 * whose end may be absent. It also holds optional periodicity and notes.
 */
using System;

namespace IlRifiutologo
{
    public class Apertura
    {
        public int Id { get; set; }
        public int Giorno { get; set; }
        public string OrarioInizio { get; set; }
        public string OrarioFine { get; set; }
        public System.DateTime DataInizio { get; set; }
        public System.DateTime? DataFine { get; set; }
        public string Note { get; set; }
        public int? Periodicita { get; set; }
    }
}
