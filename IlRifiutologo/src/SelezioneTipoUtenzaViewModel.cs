/*
 * Handles the first choice of user type. Any parameter other than "Privato" is stored as business,
 * and the type is written to Settings before the municipality selection page is created and
 * opened.
 */
using IlRifiutologo.Net;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class SelezioneTipoUtenzaViewModel : ViewModelBase
    {
        private ICommand _selectTypeCommand;

        public ICommand SelectTypeCommand => _selectTypeCommand ??
          (_selectTypeCommand = new Command<object>(async (type) => await SelectType((string)type)));

        public SelezioneTipoUtenzaViewModel(INavigation navigation) : base(navigation)
        {
        }

        private async Task SelectType(string type)
        {
            Settings.Current.TipoUtenza = type == "Privato" ? TipoUtenza.Privato : TipoUtenza.Azienda;
            await Navigation.OpenPageSingleClickAsync(new SelezioneComunePage(), "SelectType");
        }
    }
}
