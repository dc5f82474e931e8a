/*
 * Lists the kinds of element that can appear on the map, and IMapElement exposes one of them
 * through its Type property.
 */
namespace IlRifiutologo
{
    public enum ElementMapType
    {
        /// <summary>
        /// No values are given explicitly, so members count up from zero in declaration order, and
        /// inserting or reordering members changes their integers.
        /// </summary>
        IndirizzoCasa,
        StazioniEcologiche,
        IsoleInterrate,
        PuntiRaccoltaItineranti,
        Onlus,
        PuntiDiDistribuzione,
        PuntiRaccoltaFissi,
        PuntiRaccoltaFissiFarmaci,
        PuntiRaccoltaFissiOliALimentari,
        PuntiRaccoltaFissiAbitiUsati,
        PuntiRaccoltaFissiRaee,
        BoxRiusoCambiaFinale,
        CasettaSmartyNonResidenti,
        CassonettoSmarty
    }
}
