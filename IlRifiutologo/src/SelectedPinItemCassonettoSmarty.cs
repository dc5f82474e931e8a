/*
 * Selected map pin that carries its smart bins, with a flag telling whether there are any.
 */
using System.Collections.Generic;
using System.Linq;

namespace IlRifiutologo
{
    public class SelectedPinItemCassonettoSmarty: SelectedPinItem
    {
        private List<CassonettoSmarty> _cassonettiSmarty = new List<CassonettoSmarty>();
        
        public List<CassonettoSmarty> CassonettiSmarty
        {
            get => _cassonettiSmarty;
            set
            {
                // Only assigning a different list raises notifications. Adding to or removing from
                // the current list in place does not refresh bindings on HasCassonettiSmarty.
                if (object.Equals(CassonettiSmarty, value))
                {
                    return;
                }
                _cassonettiSmarty = value;
                OnPropertyChanged(nameof(HasCassonettiSmarty));
                OnPropertyChanged(nameof(CassonettiSmarty));
            }
        }
        public bool HasCassonettiSmarty => CassonettiSmarty.Any();
    }
}
