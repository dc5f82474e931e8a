/*
 * Uses the same member names as TipoUtenza, but numbers them one and two where TipoUtenza uses
 * zero and one, so the two numberings differ by one.
 */
namespace IlRifiutologo
{
    public static class TipoCliente
    {
        public const int Privato = 1;
        public const int Azienda = 2;
    }
}
