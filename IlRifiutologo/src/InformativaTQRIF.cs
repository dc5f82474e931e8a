/*
 * Plain record with an id, a title and a body text.
 */
namespace IlRifiutologo
{
    public class InformativaTQRIF
    {
        public int Id { get; set; }

        public string Titolo { get; set; }

        public string Testo { get; set; }
    }
}
