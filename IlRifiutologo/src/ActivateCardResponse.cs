namespace IlRifiutologo
{
    /// <summary>
    /// Result of a card activation: a success flag with a message.
    /// </summary>
    public class ActivateCardResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
