/*
 * Two kinds are numbered implicitly from zero, so Start is the default value.
 */
namespace IlRifiutologo
{
    public enum TutorialType
    {
        Start,
        Barcode,
    }
}
