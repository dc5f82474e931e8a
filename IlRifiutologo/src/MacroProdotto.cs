/*
 * Product category with an id, a description and its pictogram.
 */
namespace IlRifiutologo
{
    public class MacroProdotto
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        public Pittogramma Pittogramma { get; set; }
    }
}
