/*
 * Two kinds are numbered implicitly: Privato is zero and Azienda is one, whereas TipoCliente uses
 * one and two.
 */
namespace IlRifiutologo
{
    public enum TipoUtenza
    {
        Privato,
        Azienda
    }
}
