/*
 * Holds the IdComune and IdZona integers for an address query.
 */
namespace IlRifiutologo
{
    public class GetIndirizziRequest
    {
        public int IdComune { get; set; }

        public int IdZona { get; set; }
    }
}
