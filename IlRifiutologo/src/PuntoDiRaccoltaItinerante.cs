/*
 * Collection point record with name, description, commune, address, note and coordinates. Its
 * Apertura, Chiusura and MacroProdotto lists are all initialised empty, so a fresh instance starts
 * with empty collections.
 */
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class PuntoDiRaccoltaItinerante
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public string Descrizione { get; set; }

        public string Comune { get; set; }

        public string Indirizzo { get; set; }

        public string Note { get; set; }

        public double Latitudine { get; set; }

        public double Longitudine { get; set; }

        public IList<Apertura> Aperture { get; set; } = new List<Apertura>();

        public IList<Chiusura> Chiusure { get; set; } = new List<Chiusura>();

        public IList<MacroProdotto> MacroProdotti { get; set; } = new List<MacroProdotto>();
    }
}
