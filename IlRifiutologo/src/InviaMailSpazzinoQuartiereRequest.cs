/*
 * Holds the EmailSpazzino and EmailUtente addresses with one Messaggio text.
 */
namespace IlRifiutologo
{
    public class InviaMailSpazzinoQuartiereRequest
    {
        public string EmailSpazzino { get; set; }

        public string EmailUtente { get; set; }

        public string Messaggio { get; set; }
    }
}
