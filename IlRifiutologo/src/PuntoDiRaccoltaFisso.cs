/*
 * Fixed collection point record with id, name, commune, address and coordinates. Its linked
 * product category list starts empty.
 */
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class PuntoDiRaccoltaFisso
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public string Comune { get; set; }

        public string Indirizzo { get; set; }

        public double Latitudine { get; set; }

        public double Longitudine { get; set; }

        public IList<MacroProdotto> MacroProdotti { get; set; } = new List<MacroProdotto>();
    }
}
