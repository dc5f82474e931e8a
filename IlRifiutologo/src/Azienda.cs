/*
 * Company record with an id, a description and its bulky-waste pickup details.
 */
namespace IlRifiutologo
{
    public class Azienda
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        public RitiroIngombranti RitiroIngombranti { get; set; }

    }
}
