/*
 * JSON record holding a product category, time text and note. Straordinario is read through
 * BoolConverter, and HasNote and NotStraordinario are computed flags for binding.
 */
using Newtonsoft.Json;

namespace IlRifiutologo
{
    public class ConferimentiPap
    {
        public MacroProdotto MacroProdotto { get; set; }
        
        public string Orario { get; set; }
        
        public string Note { get; set; }
        
        public bool HasNote => !string.IsNullOrWhiteSpace(Note);
        
        [JsonConverter(typeof(BoolConverter))]
        public bool Straordinario { get; set; }

        public bool NotStraordinario => !Straordinario;
    }
}
