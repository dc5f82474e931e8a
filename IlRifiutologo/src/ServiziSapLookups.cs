/*
 * Lookup row for a ServiziSap entry: name, app code, icon, parent id, sort order and optional
 * messages. It also carries boolean flags marking which inputs are obligatory.
 */
namespace IlRifiutologo
{
    public class ServiziSapLookups
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public string CodiceApp { get; set; }

        public string Icona { get; set; }

        public int IdPadre { get; set; }

        public int Ordine { get; set; }

        public string Messaggio { get; set; }

        /// <summary>
        /// True only when Messaggio has visible text, so whitespace-only messages count as absent.
        /// MessaggioAlert has no such flag.
        /// </summary>
        public bool IsVisibleMessage => !string.IsNullOrWhiteSpace(Messaggio);

        public string MessaggioAlert { get; set; }

        public bool SoloInformativa { get; set; }

        public string PaginaInformativaApp { get; set; }
        
        public bool CodiceContrattoObbligatorio { get; set; }
        
        public bool LoginObbligatorio { get; set; }
        
        public bool SceltaTipoRifiutoObbligatorio { get; set; }
        
        public bool CodiceFiscalePartitaIvaObbligatorio { get; set; }
        
        public bool NomeRagioneSocialeObbligatorio { get; set; }
        
        public bool NumeroTelefonoObbligatorio { get; set; }

        public bool CodiceIdentificativoBidoneObbligatorio { get; set; }
    }
}
