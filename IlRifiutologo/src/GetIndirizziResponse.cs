/*
 * Wraps the Address results in a list that starts empty, not null.
 */
namespace IlRifiutologo
{
    using System.Collections.Generic;

    public class GetIndirizziResponse
    {
        public IList<Address> Indirizzi { get; set; } = new List<Address>();
    }
}
