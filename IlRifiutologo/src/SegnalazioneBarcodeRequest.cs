/*
 * A barcode report: the code, Descrizione and TipoErrore, plus application, device and OS details.
 * RichiestaFeedback is an integer.
 */
namespace IlRifiutologo
{
    public class SegnalazioneBarcodeRequest
    {
        public string Barcode { get; set; }
        
        public string Descrizione { get; set; }
        
        public string TipoErrore { get; set; }
        
        public string ApplicationId { get; set; }
        
        public string DeviceId { get; set; }
        
        public string DeviceOs { get; set; }

        public string OsVersion { get; set; }

        public int RichiestaFeedback { get; set; }
    }
}
