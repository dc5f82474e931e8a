/*
 * Builds a ListaConferimentiNfcViewModel from the card, the page's Navigation and the allServices
 * flag, then binds it to this page; the filtro panel starts hidden.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.Mime.MediaTypeNames;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaConferimentiPage : ContentPage
    {
        public ListaConferimentiPage(VirtualCard vcard, bool allServices = false)
        {
            InitializeComponent();
            filtro.IsVisible = false;
            var vm = new ListaConferimentiNfcViewModel(vcard, Navigation, allServices            );
            vm.Bind(this);
                
        }

        private void ClickFiltroButton(object sender, EventArgs e)
        {
            // Each click flips filtro's visibility, so a second click hides it again.
            filtro.IsVisible = !filtro.IsVisible;
        }
    }


}
