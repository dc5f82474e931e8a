namespace IlRifiutologo
{
    /// <summary>
    /// Activation payload that identifies the user by Telefono and CodiceFiscale.
    /// </summary>
    public class ActivateUserRequest
    {
        public string Telefono { get; set; }

        public string CodiceFiscale { get; set; }
    }
}
