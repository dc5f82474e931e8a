namespace IlRifiutologo
{
    /// <summary>
    /// House number of a street.
    /// </summary>
    public class HouseNumber
    {
        public int Id { get; set; }
        public string NumeroCivico { get; set; }
    }
}
