/*
 * Holds read-only string keys for login-related features; each key's value is exactly its field
 * name, but renaming a field leaves the value unchanged.
 */
namespace IlRifiutologo
{
    public static class LoginKeys
    {
        public static readonly string Alexa = "Alexa";

        // Ritiro Ingombranti
        public static readonly string RitiroIngombranti = "RitiroIngombranti";

        // Prenotazione Cdr
        public static readonly string PrenotazioneCDR = "PrenotazioneCDR";

        // Segnalazioni Decoro
        public static readonly string SegnalazioniDecoro = "SegnalazioniDecoro";
    }
}
