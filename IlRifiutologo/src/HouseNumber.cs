namespace IlRifiutologo
{
    /// <summary>
    /// House number of a street.
    /// </summary>
    public class HouseNumber
    {
        public int Id { get; set; }
        public string NumeroCivico { get; set; }

        public override bool Equals(object obj) => obj is HouseNumber other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
