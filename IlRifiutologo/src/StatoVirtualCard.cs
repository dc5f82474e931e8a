/*
 * Holds integer codes starting at zero, so an int that was never set equals NonAttiva.
 */
namespace IlRifiutologo
{
    public static class StatoVirtualCard
    {
        public const int NonAttiva = 0;
        public const int Attiva = 1;
        public const int Bloccata = 2;
    }
}
