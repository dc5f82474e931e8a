/*
 * Values are set explicitly to one and two, so zero, the enum default, has no named member.
 */
namespace IlRifiutologo
{
    public enum TipologiaRichiestaBiomasse
    {
        PadovaPonteSNiccoloSaonara = 1,
        TriesteSaccolongo = 2
    }
}
