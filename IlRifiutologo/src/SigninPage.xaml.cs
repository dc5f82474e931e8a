/*
 * Builds a registration page whose heading and image depend on the registration type passed in,
 * then gives the navigation and that type to a view model bound to the page. A checkbox handler
 * runs the privacy command when the box is checked and the policy is still unread, ignoring events
 * raised during construction.
 */
using IlRifiutologo.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SigninPage : ContentPage
    {
        private readonly string _tipoRegistrazione;
        private RegistrationViewModel _viewModel;
        /// <summary>
        /// Stays true until the constructor's last step, so checkbox events fired while controls
        /// are created or bound are ignored.
        /// </summary>
        private bool _firstLoad = true;

        public SigninPage(string tipoRegistrazione)
        {
            InitializeComponent();

            _tipoRegistrazione = tipoRegistrazione;

            this.Title = "Registrazione";
            LabelTitle.Text = "Esegui la registrazione";
            // Hidden by default; only the bulky-pickup branch sets a source and shows it.
            ImageTitle.IsVisible = false;

            if (_tipoRegistrazione == LoginKeys.PrenotazioneCDR)
            {
                var title = "Prenota l'accesso";

                // Norsavik gets the "centro di raccolta" wording, every other id "stazione
                // ecologica"; requires UserData.Comune.Azienda to be non-null.
                if (DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
                {
                    title += " al centro di raccolta";
                }
                else
                {
                    title += " alla stazione ecologica";
                }

                LabelTitle.Text = title;
            }
            else if (_tipoRegistrazione == LoginKeys.RitiroIngombranti)
            {
                LabelTitle.Text = "Prenota il ritiro a domicilio";
                ImageTitle.Source = "truck_big_ritiro";
                ImageTitle.IsVisible = true;
            }

            _viewModel = new RegistrationViewModel(Navigation, _tipoRegistrazione);
            _viewModel.Bind(this);

            // Cleared only after Bind, so later checkbox changes reach the handler.
            _firstLoad = false;
        }

        private void SfCheckBox_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (_firstLoad) return;

            if (!_viewModel.HasReadPrivacyPolicy)
            {
                // Unchecking does nothing; only checking while the policy is unread runs the
                // command.
                if (e.IsChecked.Value)
                {
                    _viewModel.GoToPrivacyCommand.Execute(null);
                }
            }
        }
    }
}
