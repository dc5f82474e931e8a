/*
 * Group of smart bins at one location, each bin carrying a state and a macro-product. The group
 * state collapses the per-bin states into one value, and each bin maps its own state to a fixed
 * hex display color.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class BatteriaCassonettiSmarty
    {
        public string Nome { get; set; }
        public string Indirizzo { get; set; }
        public double Latitudine { get; set; }
        public double Longitudine { get; set; }
        public IList<CassonettoSmarty> CassonettiSmarty { get; set; }
        /// <summary>
        /// Both lists hold one entry per bin, so two bins for the same macro-product give two
        /// entries. CassonettiSmarty must be set before either list is read.
        /// </summary>
        public IList<MacroProdotto> MacroProdotti => CassonettiSmarty.Select(x => x.MacroProdotto).ToList();
        public IList<int> MacroProdottiIds => CassonettiSmarty.Select(x => x.MacroProdotto.Id).ToList();
        public CassonettoSmartyStatus StatoBatteria
        {
            get
            {
                // Bin states On, On give one distinct value and return On. On, Off give two
                // distinct values and return OnOff.
                var uniqueElements = CassonettiSmarty.Select(x => x.Stato).Distinct().ToList();

                if (uniqueElements.Count() == 1)
                {
                    // Every bin shares this single state; an empty list falls through to OnOff.
                    return CassonettiSmarty.FirstOrDefault().Stato;
                }
                
                return CassonettoSmartyStatus.OnOff;
            }
        }
    }

    public class CassonettoSmarty
    {
        public CassonettoSmartyStatus Stato { get; set; }
        public MacroProdotto MacroProdotto { get; set; }
        public Color ColoreStato
        {
            // A state outside the three listed arms makes this switch expression throw a
            // SwitchExpressionException.
            get => Stato switch
            {
                CassonettoSmartyStatus.On => Color.FromHex("#00ff00"),
                CassonettoSmartyStatus.OnOff => Color.FromHex("#fff000"),
                CassonettoSmartyStatus.Off => Color.FromHex("#ff0000"),
            };
        }
    }
}
