/*
 * Three states are numbered implicitly from zero to two, so the default value is
 * NessunaRichiestaInCorso.
 */
namespace IlRifiutologo
{
    public enum StatusRichiestaBioMasse
    {
        NessunaRichiestaInCorso,
        InElaborazione,
        InCorso
    }
}
