/*
 * Shows a credits page that binds to its own properties. Operator logo, name, address and site are
 * chosen by the azienda id of the user's comune. Developer and partner sites are fixed, and the
 * version line is built from app info. A command opens any bound URL through App.GoToUrl.
 */
using System;
using System.Windows.Input;
using IlRifiutologo.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditsPage : ContentPage
    {
        private ICommand _openUrlCommand;
        /// <summary>
        /// Created on first read and then reused. The parameter is cast to string, so a non-string
        /// CommandParameter throws, while null passes through unchanged.
        /// </summary>
        public ICommand OpenUrlCommand => _openUrlCommand ?? (_openUrlCommand = new Command(async url =>
        {
            await App.GoToUrl((string) url);
        }));

        public string AziendaLogo
        {
            // Walks the DataManager.UserData.Comune.Azienda chain on every read, so a null link
            // throws. None of these properties raise change notifications, so bindings keep the
            // values read when the page bound.
            get
            {
                // All four Azienda properties switch on the same id, so a new operator needs a
                // case in each one. Any id without a case gets nothing to show.
                switch (DataManager.UserData.Comune.Azienda.Id)
                {
                    case Aziende.Norsavik:
                        return "logo_aaa";
                    case Aziende.Torbetro:
                        return "logo_gruppohera";
                    case Aziende.TeldeVex:
                        return "logo_mms";
                    default:
                        // Null leaves the bound logo empty rather than failing.
                        return null;
                }
            }
        }

        public string AziendaNome
        {
            get
            {
                switch (DataManager.UserData.Comune.Azienda.Id)
                {
                    case Aziende.Norsavik:
                        return "Ambiente Beta S.p.A.";
                    case Aziende.Torbetro:
                        return "Ambiente Alfa S.p.A.";
                    case Aziende.TeldeVex:
                        return "Ambiente Gamma S.p.A.";
                    default:
                        return null;
                }
            }
        }

        public string AziendaIndirizzo
        {
            get
            {
                switch (DataManager.UserData.Comune.Azienda.Id)
                {
                    case Aziende.Norsavik:
                        return "Via Esempio 2 - 00002 Città Beta";
                    case Aziende.Torbetro:
                        return "Via Esempio 1 - 00001 Città Alfa";
                    case Aziende.TeldeVex:
                        return "Via Esempio 3 - 00003 Città Gamma";
                    default:
                        return null;
                }
            }
        }

        public string AziendaUrl
        {
            get
            {
                switch (DataManager.UserData.Comune.Azienda.Id)
                {
                    case Aziende.Norsavik:
                        return "www.ambiente-beta.example";
                    case Aziende.Torbetro:
                        return "www.ambiente-alfa.example";
                    case Aziende.TeldeVex:
                        return "www.ambiente-gamma.example";
                    default:
                        return null;
                }
            }
        }

        public string UrlQuaratec => "www.sviluppatore.example";

        public string UrlQualetor => "www.app-partner.example";

        /// <summary>
        /// Rebuilt on each read from Xamarin.Essentials AppInfo plus App.ApplicationId.
        /// </summary>
        public string Version => $"Versione: {AppInfo.VersionString} - Build: {AppInfo.BuildString} - AppID: {App.ApplicationId}";

        public CreditsPage()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings, including OpenUrlCommand,
            // resolve against this page's properties.
            BindingContext = this;
        }
    }
}
