/*
 * Named integer constants whose values 1, 2 and 4 are distinct powers of two.
 */
namespace IlRifiutologo
{ 
    public static class Aziende 
    { 
        public const int Torbetro = 1; 
        public const int Norsavik = 2; 
        public const int TeldeVex = 4; 
    } 
}
