/*
 * Pictogram reference: an image file name and a color string.
 */
namespace IlRifiutologo
{
    public class Pittogramma
    {
        public string NomeFile { get; set; }
        public string Colore { get; set; }
    }
}
