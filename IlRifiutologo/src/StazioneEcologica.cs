/*
 * Models a station as a tree. A station holds opening and closing entries, the Comuni it serves
 * and MacroProdotti groups, and each group holds products with their own Limite, Sconto and
 * Keywords text. Every list property starts as an empty list, so a new object can be enumerated
 * without null checks, though a setter can still assign null.
 */
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class StazioneEcologica
    {
        public int Id { get; set; }
        public string Comune { get; set; }
        /// <summary>
        /// Comune holds one string and Comuni a list, and nothing in this class keeps the two
        /// consistent.
        /// </summary>
        public IList<string> Comuni { get; set; } = new List<string>();
        public string Indirizzo { get; set; }
        public IList<Apertura> Aperture { get; set; } = new List<Apertura>();
        public IList<Chiusura> Chiusure { get; set; } = new List<Chiusura>();
        public IList<MacroProdottoStazioneEcologica> MacroProdotti { get; set; } = new List<MacroProdottoStazioneEcologica>();
        public double Latitudine { get; set; }
        public double Longitudine { get; set; }
        public string Nome { get; set; }
        public string Descrizione { get; set; }
        public string ComeConferire { get; set; }
    }

    public class MacroProdottoStazioneEcologica
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        /// <summary>
        /// Limite and Sconto are free strings, not numbers, so any calculation on them needs
        /// parsing first.
        /// </summary>
        public string Limite { get; set; }
        public string Sconto { get; set; }
        public IList<ProdottoStazioneEcologica> Prodotti { get; set; } = new List<ProdottoStazioneEcologica>();
    }

    public class ProdottoStazioneEcologica
    {
        public string Descrizione { get; set; }
        public string Limite { get; set; }
        public string Sconto { get; set; }
        public string Keywords { get; set; }
    }
}
