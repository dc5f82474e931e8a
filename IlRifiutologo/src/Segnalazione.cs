/*
 * Defines a report record with its dates, coordinates, photo and note strings, plus the integer
 * codes its Status is meant to hold. Status is a plain int, so nothing here limits it to those
 * codes.
 */
using System;

namespace IlRifiutologo
{
    public static class StatoSegnalazione
    {
        /// <summary>
        /// The codes run 1, 2, 3. They are static readonly rather than const, so they cannot serve
        /// as switch case labels.
        /// </summary>
        public static readonly int Inviata = 1;
        public static readonly int PresaInCarico = 2;
        public static readonly int Evasa = 3;
    }

    public class Segnalazione
    {
		public string Id { get; set; }
		public DateTime DataSegnalazione { get; set; }
        /// <summary>
        /// DateTime is a value type, so these dates read DateTime.MinValue until they are assigned.
        /// </summary>
        public DateTime DataPresaInCarico { get; set; }
        public DateTime DataEvasione { get; set; }
        public int Status { get; set; }
        public double Latitudine { get; set; }
        public double Longitudine { get; set; }
        public string FotoStream { get; set; }
        public string NotaSap { get; set; }
        public string NotaSapPresaInCarico { get; set; }
        public string FotoEvasioneStream { get; set; }
        public string IndirizzoUtente { get; set; }
        public string Categoria { get; set; }
        public string NoteUtente { get; set; }
        public string NoteGps { get; set; }
    }
}
