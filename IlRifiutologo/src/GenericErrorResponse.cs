/*
 * Carries a single error message text and no other error details.
 */
namespace IlRifiutologo
{
    public class GenericErrorResponse
    {
        public string ErrorMessage { get; set; }
    }
}
