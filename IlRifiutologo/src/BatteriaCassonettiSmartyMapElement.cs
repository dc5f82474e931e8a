/*
 * Adapts a smart-bin group to the map element interface. Name, address and coordinates pass
 * straight through, while the pin icon, filter icon and hex color are built from the group's bin
 * count and combined state. Link and phone number are always null for this element type.
 */
using System.Linq;

namespace IlRifiutologo
{
    public class BatteriaCassonettiSmartyMapElement : IMapElement
    {
        private readonly BatteriaCassonettiSmarty _batteriaCassonettiSmarty;
        public BatteriaCassonettiSmartyMapElement(BatteriaCassonettiSmarty batteriaCassonettiSmarty)
        {
            _batteriaCassonettiSmarty = batteriaCassonettiSmarty;
        }

        public ElementMapType Type => ElementMapType.CassonettoSmarty;
        public string Title => BatteriaCassonetti.Nome;
        public string Subtitle => BatteriaCassonetti.Indirizzo;
        public double Latitude => BatteriaCassonetti.Latitudine;
        public double Longitude => BatteriaCassonetti.Longitudine;
        public string Link => null;
        public string PhoneNumber => null;
        public string PinIcon
        {
            get
            {
                // MacroProdotti has one entry per bin, so "_singolo" means exactly one bin; zero
                // bins or several bins give "_multiplo".
                var iconaMacroProdotti = BatteriaCassonetti.MacroProdotti.Count() == 1 ? "_singolo" : "_multiplo";
                var iconaStato = BatteriaCassonetti.StatoBatteria switch
                    {
                        CassonettoSmartyStatus.On => "_attivo",
                        CassonettoSmartyStatus.Off => "_disattivo",
                        CassonettoSmartyStatus.OnOff => "_misto",
                        _ => ""
                    };
                // A single bin that is On gives "pin_cassonetto_smarty_singolo_attivo". Two bins
                // with different states give "pin_cassonetto_smarty_multiplo_misto".
                return $"pin_cassonetto_smarty{iconaMacroProdotti}{iconaStato}";
            }
        }
        public string FilterIcon
        {
            get
            {
                var iconaMacroProdotti = BatteriaCassonetti.MacroProdotti.Count() == 1 ? "_singolo" : "_multiplo";
                var iconaStato = BatteriaCassonetti.StatoBatteria switch
                {
                    CassonettoSmartyStatus.On => "_attivo",
                    CassonettoSmartyStatus.Off => "_disattivo",
                    CassonettoSmartyStatus.OnOff => "_misto",
                    _ => ""
                };
                // Uses the same suffix rules as PinIcon with a different prefix, so both must
                // change together to keep pin and filter icons matching.
                return $"filtro_cassonetto_smarty{iconaMacroProdotti}{iconaStato}";
            }
        }
        public string Name => BatteriaCassonetti.Nome;
        public string Color
        {
            get
            {
                // Each of the three states maps to its own hex color, and any other state falls to
                // "#000000".
                switch (BatteriaCassonetti.StatoBatteria)
                {
                    case CassonettoSmartyStatus.On: return "#218f10";
                    case CassonettoSmartyStatus.Off: return "#a60d16";
                    case CassonettoSmartyStatus.OnOff: return "#cb8108";
                    default: return "#000000";
                }
            }
        }
        public BatteriaCassonettiSmarty BatteriaCassonetti => _batteriaCassonettiSmarty;
    }
}
