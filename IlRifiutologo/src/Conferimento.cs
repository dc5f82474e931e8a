/*
 * Holds one delivery option read from JSON and turns its numeric TipoConferimento into display
 * state. Every assignment to Tipo runs Setup, which maps the code to an icon name and an arrow
 * flag, so Icona and IsArrowVisible values written before Tipo are overwritten. If Tipo is never
 * assigned, Setup never runs, Icona stays null and the arrow flag stays false.
 */
using System.Windows.Input;
using Newtonsoft.Json;

namespace IlRifiutologo
{
    public class Conferimento
    {
        /// <summary>
        /// Backing field for Tipo. It is written only in the setter, so no path changes the code
        /// without rerunning Setup.
        /// </summary>
        private int _tipo;
        
        public string Descrizione { get; set; }
        
        public bool HasNote => !string.IsNullOrWhiteSpace(Note);
        
        public string Note { get; set; }
        
        /// <summary>
        /// Both JSON flags are read through BoolConverter instead of the default boolean handling.
        /// </summary>
        [JsonConverter(typeof(BoolConverter))]
        public bool BannerCambiaFinale { get; set; }
        
        [JsonConverter(typeof(BoolConverter))]
        public bool RitiroDaApp { get; set; }
        
        /// <summary>
        /// Bound to the JSON key TipoConferimento. There is no equality check, so assigning the
        /// same code again reruns Setup with the same outcome.
        /// </summary>
        [JsonProperty(PropertyName = "TipoConferimento")]
        public int Tipo
        {
            get => _tipo;
            set
            {
                _tipo = value;
                Setup();
            }
        }
        
        public string Icona { get; set; }
        
        public bool IsArrowVisible { get; set; }
        
        /// <summary>
        /// Assigned from outside; nothing in this class invokes it.
        /// </summary>
        public ICommand GoToConferimentoCommand { get; set; }
        
        private void Setup()
        {
            // Codes that share a case share a result: 7 and 8 both give ritiro_domicilio with the
            // arrow shown, and 3 and 25 both give stazione_ecologica.
            switch (Tipo)
            {
                case 2: //Isole Interrate
                    Icona = "interrate";
                    IsArrowVisible = true;
                    break;

                case 6: //Raccolta Itinerante
                    Icona = "raccolta_itinerante";
                    IsArrowVisible = true;
                    break;

                case 5:
                    Icona = "onlus_conferimenti";
                    IsArrowVisible = true;
                    break;

                case 30:
                    Icona = "box_riuso_conferimenti";
                    IsArrowVisible = true;
                    break;

                case 7:
                case 8:
                    Icona = "ritiro_domicilio";
                    IsArrowVisible = true;
                    break;

                case 4:
                    Icona = "porta_a_porta";
                    IsArrowVisible = true;
                    break;

                case 3://Stazioni Ecologiche
                case 25:
                    Icona = "stazione_ecologica";
                    IsArrowVisible = true;
                    break;

                case 20:
                    Icona = "cassonetto_conferimento";
                    IsArrowVisible = false;
                    break;
                
                case 24:
                case 26:
                case 27:
                case 28:
                case 29:
                    Icona = "raccolte_diff_part";
                    IsArrowVisible = true;
                    break;
                
                case 23:
                    Icona = "negozio";
                    IsArrowVisible = false;
                    break;
                
                case 15:
                    Icona = "compostiera";
                    IsArrowVisible = false;
                    break;
                
                case 16:
                case 21:
                case 22:
                    Icona = "servizio_clienti";
                    IsArrowVisible = false;
                    break;

                case 17:
                    Icona = "servizio_non_presente";
                    IsArrowVisible = false;
                    break;

                case 1:
                    Icona = "uffici_scheda";
                    IsArrowVisible = true;
                    break;
                
                case 31:
                    Icona = "conferimento_casetta_smarty_non_residenti";
                    IsArrowVisible = true;
                    break;

                // Any unlisted code, for example 9, gets the same icon and hidden arrow as code
                // 20.
                default:
                    Icona = "cassonetto_conferimento";
                    IsArrowVisible = false;
                    break;
            }
        }
    }
}
