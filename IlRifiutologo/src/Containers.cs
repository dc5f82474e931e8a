/*
 * Named integer category codes numbered 1 through 6; none is 0, so an unset int matches no
 * category.
 */
namespace IlRifiutologo
{
    public static class Containers
    {
        public const int StazioniEcologiche = 1;
        public const int IsoleInterrate = 2;
        public const int PuntiRaccoltaItineranti = 3;
        public const int Onlus = 4;
        public const int PuntiDiDistribuzione = 5;
        public const int PuntiRaccoltaFissi = 6;
    }
}
