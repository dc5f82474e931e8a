namespace IlRifiutologo
{
    /// <summary>
    /// Business category of a company user.
    /// </summary>
    public class CategoriaAzienda
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }

        public override bool Equals(object obj) => obj is CategoriaAzienda other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
