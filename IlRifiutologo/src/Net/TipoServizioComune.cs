/*
 * Holds lowercase string constants; because they are const, their values are compiled into any
 * code that references them.
 */
namespace IlRifiutologo.Net
{
    public static class TipoServizioComune
    {
        public const string Ritiro = "ritiro";
        public const string Smarty = "smarty";
    }
}
