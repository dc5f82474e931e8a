/*
 * Pairs a closing description with a date held as text; no logic.
 */
namespace IlRifiutologo
{
    public class GiorniChiusura
    {
        public string DescrizioneChiusura { get; set; }
        public string DescrizioneData { get; set; }
    }
}
