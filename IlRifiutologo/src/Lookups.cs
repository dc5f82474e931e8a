/*
 * JSON container for lookup lists: product categories, ServiziSap entries and waste type choices,
 * plus the privacy text.
 */
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class Lookups
    {
        public IList<MacroProdottoLookups> MacroProdotti { get; set; }

        public IList<ServiziSapLookups> ServiziSap { get; set; }

        public IList<string> SceltaTipoRifiuto { get; set; }
        
        public string InformativaPrivacy { get; set; }
    }
}
