/*
 * Error kinds are numbered explicitly from one, so zero, which is default(BarcodeErrorType),
 * matches no member.
 */
namespace IlRifiutologo.Net
{
    public enum BarcodeErrorType
    {
        NotFound = 1,
        InvalidProduct = 2,
    }
}
