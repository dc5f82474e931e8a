/*
 * Sets the page's title, header text and header image according to the login kind passed in, then
 * binds a view model built with the page's navigation and that kind. Generic defaults are set
 * first, and only the two recognized kinds override them.
 */
using IlRifiutologo.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private readonly string _tipoLogin;

        public LoginPage(string tipoLogin)
        {
            InitializeComponent();

            _tipoLogin = tipoLogin;

            Title = "Login";
            LabelTitle.Text = "Esegui il login";
            // The image stays hidden unless the bulk-pickup branch below shows it.
            ImageTitle.IsVisible = false;

            if (_tipoLogin == LoginKeys.PrenotazioneCDR)
            {
                // The suffix is appended to this base text, so for any other company the header
                // becomes "Prenota l'accesso alla stazione ecologica".
                var headerText = "Prenota l'accesso";
                // Norsavik names the site "centro di raccolta"; every other company gets
                // "stazione ecologica". Requires UserData.Comune.Azienda to be set before this
                // page opens.
                if (DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
                    headerText += " al centro di raccolta";
                else
                    headerText += " alla stazione ecologica";

                LabelTitle.Text = headerText;
            }
            else if (_tipoLogin == LoginKeys.RitiroIngombranti)
            {
                Title = "Prenotazione Ritiro";
                LabelTitle.Text = "Prenota il ritiro a domicilio";
                ImageTitle.Source = "truck_big_ritiro";
                ImageTitle.IsVisible = true;
            }

            // The view model receives the same login kind that chose the header.
            var viewModel = new LoginViewModel(Navigation, _tipoLogin);
            viewModel.Bind(this);
        }
    }
}
