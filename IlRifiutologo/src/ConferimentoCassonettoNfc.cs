/*
 * Record of a drop-off at an NFC bin. Setting the device type, including during JSON
 * deserialization from "TipoDispositivo", recomputes the icon name.
 */
using Newtonsoft.Json;

namespace IlRifiutologo
{
    public class ConferimentoCassonettoNfc
    {
        private string _tipo;

        [JsonProperty("TipoDispositivo")]
        public string Tipo {
            get => _tipo;
            set {
                _tipo = value;
                Setup();
            }
        }

        public string Icona { get; set; }
        public string NumeroCarta { get; set; }
        public string DataConferimento { get; set; }
        public double VolumeConferimento { get; set; }

        private void Setup()
        {
            // The match is exact and case-sensitive against the three known device types, and
            // anything else, including null, gives "". If Icona is assigned after Tipo, that value
            // replaces this one.
            Icona = Tipo switch
            {
                "TESSERA FISICA" => "tessera_fisica",
                "TESSERA VIRTUALE" => "tessera_virtuale",
                "CONTENITORE CON TAG" => "contenitore_con_tag",
                _ => "",
            };
        }
    }
}
