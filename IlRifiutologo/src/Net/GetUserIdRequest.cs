/*
 * Wraps a single integer user id in its own request object.
 */
namespace IlRifiutologo.Net
{
    class GetUserIdRequest
    {
        public int UserId { get; set; }
    }
}
