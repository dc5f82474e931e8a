/*
 * Holds just an ApplicationId string for linking to the app.
 */
namespace IlRifiutologo
{
    public class LinkToAppRequest
    {
        public string ApplicationId { get; set; }
    }
}
