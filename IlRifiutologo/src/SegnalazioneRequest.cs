/*
 * Field bag for a report: Categoria and Descrizione, the IdComuneSap, a detected and a user-given
 * address, GPS position and detail, a photo, app and device details, and CodiceContratto,
 * CfPartitaIva, NomeRagioneSociale, NumeroTelefono, SceltaTipoRifiuto and
 * CodiceIdentificativoBidone.
 */
namespace IlRifiutologo
{
    public class SegnalazioneRequest
    {
        public string Categoria { get; set; }
        
        public string Descrizione { get; set; }
        
        /// <summary>
        /// An int that defaults to 0 when not assigned.
        /// </summary>
        public int IdComuneSap { get; set; }
        
        public string IndirizzoRilevato { get; set; }
        
        public string IndirizzoUtente { get; set; }
        
        /// <summary>
        /// Both coordinates are doubles that default to 0, so an unset position reads as 0,0.
        /// </summary>
        public double Latitudine { get; set; }
        
        public double Longitudine { get; set; }
        
        public string GpsDetail { get; set; }
        
        /// <summary>
        /// A string field, so an image must be turned into text before it is set.
        /// </summary>
        public string Foto { get; set; }
        
        public string ApplicationId { get; set; }
        
        public string DeviceId { get; set; }
        
        /// <summary>
        /// Spelled DeviceOS here, while the other requests use DeviceOs, so this key serializes
        /// with different casing.
        /// </summary>
        public string DeviceOS { get; set; }
        
        public string VersioneApp { get; set; }
        
        public string NomeDevice { get; set; }
        
        public string VersioneSistemaOperativo { get; set; }
        
        public string CodiceContratto { get; set; }
        
        public string CfPartitaIva { get; set; }
        
        public string NomeRagioneSociale { get; set; }
        
        public string NumeroTelefono { get; set; }
        
        public string SceltaTipoRifiuto { get; set; }
        
        public string CodiceIdentificativoBidone { get; set; }
    }
}
