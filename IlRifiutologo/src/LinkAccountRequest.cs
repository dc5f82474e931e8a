/*
 * The two codes that AlexaServices.LinkAccount serializes and posts together.
 */
namespace IlRifiutologo
{
    public class LinkAccountRequest
    {
        public string AmazonAuthorizationCode { get; set; }

        public string AuthorizationCode { get; set; }
    }
}
