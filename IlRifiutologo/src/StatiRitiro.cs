/*
 * Holds integer codes one to five as constants; zero, the default for int, matches none of them.
 */
namespace IlRifiutologo
{
    public static class StatiRitiro
    {
        public const int ServizioNonAttivo = 1;        
        public const int AttivoIngombranti = 2;
        public const int AttivoIngombrantiSfalci = 3;
        public const int AttivoIngombrantiSfalciTelefono = 4;
        public const int AttivoIngombrantiTelefono = 5;
    }
}
