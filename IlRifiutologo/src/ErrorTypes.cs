/*
 * Holds the string codes "1" to "5" as internal constants, so they are visible only within this
 * assembly.
 */
namespace IlRifiutologo
{
    static class ErrorTypes
    {
        internal const string PRODOTTO_SBAGLIATO = "1";
        internal const string PRODOTTO_MANCANTE = "2";
        internal const string MATERIALE_SBAGLIATO = "3";
        internal const string MATERIALE_MANCANTE = "4";
        internal const string ALTRO = "5";
    }
}
