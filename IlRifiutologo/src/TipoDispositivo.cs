/*
 * Holds uppercase string constants that contain spaces; default string equality against them is
 * exact and case-sensitive.
 */
namespace IlRifiutologo
{
    public static class TipoDispositivo
    {
        public const string TesseraFisica = "TESSERA FISICA";
        public const string TesseraVirtuale = "TESSERA VIRTUALE";
        public const string ContenitoreConTag = "CONTENITORE CON TAG";
    }
}
