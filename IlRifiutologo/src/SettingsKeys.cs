namespace IlRifiutologo
{
    /// <summary>
    /// Keys for persisted settings; changing a string orphans the value already stored under the
    /// old key.
    /// </summary>
    public static class SettingsKeys
    {
        public static readonly string PushNotificationsEnabled = "PushEnabled";

        public static readonly string PushRegistered = "PushRegistered";

        public static readonly string DataBaseId = "DataBaseId";

        /// <summary>
        /// The trailing 2 makes a fresh key, so values under "LastSync" are ignored.
        /// </summary>
        public static readonly string LastSync = "LastSync2";

        public static readonly string GooglePlayChecked = "GooglePlayChecked";

        public static readonly string PushNotificationsActive = "PushNotificationsActive";

        public static readonly string PushToken = "PushToken";

        public static readonly string IsFirstRun = "IsFirstRun";

        // Comune selezionato per fare la segnalazione.
        public static readonly string ComuneSelezionato = "ComuneSelezionato";

        // Indirizzo selezionato per fare la segnalazione.
        public static readonly string IndirizzoSelezionato = "IndirizzoSelezionato";

        // Zona selezionata per fare la segnalazione.
        public static readonly string ZonaSelezionata = "ZonaSelezionata";

        // Civico Selezionato
        public static readonly string CivicoSelezionato = "CivicoSelezionato";

        // Sottocategoria Azienda
        public static readonly string SottocategoriaAziendaSelezionata = "SottocategoriaAziendaSelezionata";

        // Coordinate indirizzo casa utente
        public static readonly string CoordinateIndirizzoCasa = "CoordinateIndirizzoCasa";

        // Pap attivo deserializzato su settings
        public static readonly string PapInfo = "PapInfo";

        // Residente o Non Residente
        public static readonly string TipoUtenza = "TipoUtenza";

        // Id gli alert letti
        public static readonly string IdAlertLetti = "IdAlertLetti";

        // Numero di ore per gestire il messaggio all'avvicinarsi del giorno della segnalazione
        public static readonly string NumeroOrePrimaDellaSegnalazione = "NumeroOrePrimaDellaSegnalazione";

        // Check se l'utente ha cliccato sul permesso richiesto dall'app
        public static readonly string FirstTimeAskedPermissions = "FirstTimeAskedPermissions3";

        // Check se ho gia fatto vedere all'utente il banner per notifiche
        public static readonly string IsBannerAlreadyShown = "IsBannerAlreadyShown";

        /// <summary>
        /// Also suffixed, so any value stored under the unsuffixed key is not read.
        /// </summary>
        public static readonly string CertificateExpireTime = "CertificateExpireTime2";

        public static readonly string DefaultCardNumber = "DefaultCardNumber";

        public static readonly string ListaCarteSmeraldoFisiche = "ListaCarteSmeraldoFisiche";

        // Comune selezionato per fare la segnalazione
        public static readonly string ComuneSmartySelezionato = "ComuneSmartySelezionato";

        // Indirizzo selezionato per fare la segnalazione
        public static readonly string IndirizzoSmartySelezionato = "IndirizzoSmartySelezionato";

        // Numero Civico Selezionato per fare la segnalazione
        public static readonly string NumeroCivicoSmartySelezionato = "NumeroCivicoSmartySelezionato";

        // Ultimo invio mail bidoncini
        public static readonly string LastSendReportBidoncini = "LastSendReportBidoncini";
    }
}
