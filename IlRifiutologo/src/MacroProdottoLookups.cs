/*
 * Lookup row giving a product category id, description and note.
 */
namespace IlRifiutologo
{
    public class MacroProdottoLookups
    {
        public int Id { get; set; }

        public string Descrizione { get; set; }

        public string Note { get; set; }
    }
}
