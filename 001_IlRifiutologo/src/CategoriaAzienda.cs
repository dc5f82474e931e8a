namespace IlRifiutologo
{
    /// <summary>
    /// Business category of a company user.
    /// </summary>
    public class CategoriaAzienda
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
    }
}
