/*
 * Location record with commune, address, coordinates and linked product categories; the category
 * list starts empty.
 */
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class IsolaInterrata
    {         
        public IList<MacroProdotto> MacroProdotti { get; set; } = new List<MacroProdotto>();

        public string Comune { get; set; }

        public string Indirizzo { get; set; }

        public double Latitudine { get; set; }

        public double Longitudine { get; set; }
    }
}
