/*
 * Displays the TQRIF notice's title and text taken from the stored user data, with the page as its
 * own binding source.
 */
using IlRifiutologo.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformativaTqrifPage : ContentPage
    {
        /// <summary>
        /// There is no change notification, so bindings keep the values read when the page was
        /// bound.
        /// </summary>
        public string Titolo => DataManager.UserData.InformativaTQRIF.Titolo;
        public string Testo => DataManager.UserData.InformativaTQRIF.Testo;

        public InformativaTqrifPage()
        {
            InitializeComponent();
            BindingContext = this;
            // Logged once at construction, not on each appearance.
            App.Logger?.TrackPage("pagina_informativa_tqrif");
        }
    }
}
