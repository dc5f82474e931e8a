/*
 * Three kinds are numbered implicitly; Fisica is zero and is therefore the default value.
 */
namespace IlRifiutologo
{
    public enum TipoCarta
    {
        Fisica,
        Virtuale,
        CartaSanitaria
    }
}
