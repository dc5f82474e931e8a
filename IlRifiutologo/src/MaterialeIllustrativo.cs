/*
 * Document record with a name, URL, note and validity window, where DataFineValidita is nullable.
 * HasNote is false for null or empty notes but true for a whitespace-only note.
 */
using System;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class MaterialeIllustrativo
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public string Url { get; set; }

        public string Note { get; set; }

        public bool HasNote => !string.IsNullOrEmpty(Note);

        public DateTime DataInizioValidita { get; set; }

        public DateTime? DataFineValidita { get; set; }

        public string TextValidita { get; set; }

        public IList<MacroProdotto> MacroProdotti { get; set; } = new List<MacroProdotto>();
    }
}
