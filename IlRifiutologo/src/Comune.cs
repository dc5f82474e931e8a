/*
 * Municipality record whose ToString gives the name, then ", Id: " and the id.
 */
namespace IlRifiutologo
{
    public class Comune
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return $"{Name}, Id: {Id}";
        }
    }
}
