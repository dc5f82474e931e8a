/*
 * Product category extended with a conferimenti list, a detail command and a note flag.
 * HasConferimenti turns true once the list holds any item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace IlRifiutologo
{
    public class MacroProdottoConferimento : MacroProdotto
    {
        public ICommand OpenDetailCommand { get; set; }

        public bool HasNote { get; set; }

        public bool HasConferimenti => Conferimenti.Any();

        public List<Conferimento> Conferimenti { get; set; } = new List<Conferimento>();
    }
}
