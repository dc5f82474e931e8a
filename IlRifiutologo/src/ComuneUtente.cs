/*
 * User municipality record linking an id and description to its company.
 */
namespace IlRifiutologo
{
    public class ComuneUtente
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        public Azienda Azienda { get; set; }
    }
}
