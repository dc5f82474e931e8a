using System;
using System.Collections.Generic;
using System.Linq;
using IlRifiutologo.Data;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// The area's illustrative materials that are valid today; a tap opens one through
    /// OpenUrlCommand.
    /// </summary>
    public class MaterialiIllustrativiViewModel : ViewModelBase
    {
        public IList<MaterialeIllustrativo> MaterialiIllustrativi { get; }

        public MaterialiIllustrativiViewModel(INavigation navigation) : base(navigation)
        {
            // A material without an end date stays valid from its start on.
            MaterialiIllustrativi = (DataManager.UserData?.MaterialiIllustrativi ?? new List<MaterialeIllustrativo>())
                .Where(x => x.DataInizioValidita.Date <= DateTime.Today && (x.DataFineValidita == null || x.DataFineValidita.Value.Date >= DateTime.Today))
                .ToList();
        }
    }
}
