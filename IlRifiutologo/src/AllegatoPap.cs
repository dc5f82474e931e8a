/*
 * Attachment record holding an id, a display name and a URL.
 */
namespace IlRifiutologo
{
    public class AllegatoPap
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Url { get; set; }
    }
}
