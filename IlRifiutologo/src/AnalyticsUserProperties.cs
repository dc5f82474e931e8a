namespace IlRifiutologo
{
    /// <summary>
    /// These strings are analytics property names; renaming one starts a new property and splits
    /// reported data.
    /// </summary>
    public static class AnalyticsUserProperties
    {
        // Comune selezionato
        public static string Comune = "comune";

        // Via e numero civico
        public static string Indirizzo = "indirizzo";

        public static string Civico = "civico";

        // Residente o non residente
        public static string TipoCliente = "tipo_cliente";

        /// <summary>
        /// The key string is "categoria_azienda", not the member name.
        /// </summary>
        public static string SottocategoriaAzienda = "categoria_azienda";

        public static string Azienda = "azienda";
    }
}
