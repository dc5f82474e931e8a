/*
 * Holds integer constants with explicit values that are not contiguous: one to eight, fifteen to
 * seventeen, then twenty to thirty-one.
 */
namespace IlRifiutologo
{
    public static class TipoConferimento
    {
        public const int DistribuzioneMateriali = 1;
        public const int Isola = 2;
        public const int StazioneEcologica = 3;
        public const int PortaAPorta = 4;
        public const int Onlus = 5;
        public const int PuntiDiRaccoltaItineranti = 6;
        public const int RitiroADomicilio = 7;
        public const int RitiroADomicilioNoPrenotazioneApp = 8;
        /// <summary>
        /// Numbering jumps from eight to fifteen here, so values nine to fourteen have no constant
        /// in this class.
        /// </summary>
        public const int Compostiera = 15;
        public const int ServizioClienti = 16;
        public const int ServizioNonPresente = 17;
        /// <summary>
        /// Eighteen and nineteen are also skipped and have no constant.
        /// </summary>
        public const int RaccoltaStradale = 20;
        public const int ContattareIlComune = 21;
        public const int ContattareDitteSpecializzate = 22;
        public const int PressoRivenditori = 23;
        public const int PuntiDiRaccoltaFissi = 24;
        public const int CentriDiRaccolta = 25;
        public const int AbitiUsati = 26;
        public const int OliAlimentari = 27;
        public const int Farmaci = 28;
        public const int Raee = 29;
        /// <summary>
        /// These last two names also appear in ElementMapType, but there they are numbered
        /// implicitly as 11 and 12, not 30 and 31.
        /// </summary>
        public const int BoxRiusoCambiaFinale = 30;
        public const int CasettaSmartyNonResidenti = 31;
    }
}
