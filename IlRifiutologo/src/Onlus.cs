/*
 * Record of an organisation with name, address, phone, link and coordinates. Its linked product
 * categories start as an empty list.
 */
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class Onlus
    {
        public string Nome { get; set; }

        public string Indirizzo { get; set; }

        public string NumeroTelefono { get; set; }

        public string Link { get; set; }

        public double Latitudine { get; set; }

        public double Longitudine { get; set; }

        public IList<MacroProdotto> MacroProdotti { get; set; } = new List<MacroProdotto>();
    }
}
