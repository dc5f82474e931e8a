namespace IlRifiutologo.Helpers.Comuni
{
    /// <summary>
    /// Ids of the municipalities the code names, as the back end numbers them (Comune.Id).
    /// </summary>
    public enum ComuniTorbetro
    {
        Bologna = 37006
    }
}
