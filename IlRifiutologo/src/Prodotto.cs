using System.Collections.Generic;

namespace IlRifiutologo
{
    public class Prodotto
    {
        public string Nome { get; set; }

        public string NomeVisualizzato { get; set; }

        /// <summary>
        /// Text fields default to empty rather than null, so they can be searched or concatenated
        /// without null checks.
        /// </summary>
        public string Descrizione { get; set; } = string.Empty;

        public string Informazioni { get; set; } = string.Empty;

        public string Keywords { get; set; } = string.Empty;

        public IList<MacroProdottoConferimento> MacroProdotti { get; set; } = new List<MacroProdottoConferimento>();
    }
}
