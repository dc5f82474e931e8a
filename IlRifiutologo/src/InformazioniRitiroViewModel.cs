/*
 * Supplies the bulky-waste pickup info screen: texts, phone numbers and a link read live from the
 * municipality's company settings, plus flags that decide what is shown. Whether the in-app
 * booking entry appears depends on the user's pickup state and on a constructor flag. InfoChiamata
 * builds its call hint from that result and from the phone flags. One command opens the booking
 * home when a login token exists and the login page otherwise; another logs an event and opens a
 * banner link.
 */
using IlRifiutologo.Data;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class InformazioniRitiroViewModel : ViewModelBase
    {
	    /// <summary>
	    /// Set once in the constructor and read by ShowPrenotaDaApp.
	    /// </summary>
	    private readonly bool _forceHidePrenotaDaApp;
	    
	    private bool _showBanner;
	    
	    private ICommand _openUrlCommand;

        public string InfoRitiro => DataManager.UserData.Comune.Azienda.RitiroIngombranti.InformazioniRitiro;
        public string CellNumber => DataManager.UserData.Comune.Azienda.RitiroIngombranti.NumeroTelefonoCellulare;
        public string PhoneNumber => DataManager.UserData.Comune.Azienda.RitiroIngombranti.NumeroTelefonoFisso;
        public string Link => DataManager.UserData.Comune.Azienda.RitiroIngombranti.Link;

        /// <summary>
        /// Takes only the host part of Link, dropping scheme and path.
        /// </summary>
        public string DomainName => new Uri(Link).Host;

        /// <summary>
        /// The in-app booking entry shows only for StatoRitiro AttivoIngombranti,
        /// AttivoIngombrantiSfalci or AttivoIngombrantiSfalciTelefono, unless the caller forces it
        /// hidden.
        /// </summary>
        public bool ShowPrenotaDaApp => (DataManager.UserData.StatoRitiro == StatiRitiro.AttivoIngombranti
                                         || DataManager.UserData.StatoRitiro == StatiRitiro.AttivoIngombrantiSfalci
                                         || DataManager.UserData.StatoRitiro == StatiRitiro.AttivoIngombrantiSfalciTelefono) && !_forceHidePrenotaDaApp;
        
	    public bool ShowBanner
	    {
		    get => _showBanner;
		    set
		    {
			    if (_showBanner == value)
				    return;

			    _showBanner = value;

			    OnPropertyChanged(nameof(ShowBanner));
		    }
	    }

	    /// <summary>
	    /// The landline is shown only when present and different from the mobile number, ignoring
	    /// case, so the same number is never listed twice.
	    /// </summary>
	    public bool ShowPhoneNumber => !string.IsNullOrEmpty(PhoneNumber) && !string.Equals(CellNumber, PhoneNumber, StringComparison.OrdinalIgnoreCase);

	    public ICommand OpenUrlCommand
	    {
		    get
		    {
			    // Created lazily on first read and cached, unlike the command registered through
			    // AddCommand.
			    if (_openUrlCommand != null)
				    return _openUrlCommand;
			    
			    return _openUrlCommand = new Command(async url => await OpenUrl((string) url));
		    }
	    }

	    public ICommand GoToPrenotazioneAppCommand { get => GetCommand("GoToPrenotazioneAppCommand"); }

        public string InfoChiamata
        {
            get
            {
                // The prefix depends on whether the booking entry comes before it: "oppure chiama
                // d" continues after it, while "D" starts a fresh sentence. Both join the same "a
                // ..." text.
                if (ShowPhoneNumber)
                    return (ShowPrenotaDaApp ? "oppure chiama d" : "D") + "a cellulare";

                return DataManager.UserData.Comune.Azienda.Id == Aziende.Torbetro
                    ? (ShowPrenotaDaApp ? "oppure chiama d" : "D") + "a telefono fisso o cellulare (chiamata gratuita)"
                    : (ShowPrenotaDaApp ? "oppure chiama d" : "D") + "a telefono fisso o cellulare";
            }
        }

        public InformazioniRitiroViewModel(INavigation navigation, bool showBannerCambiaFinale, bool forceHidePrenotaDaApp) : base(navigation)
        {
	        AddCommand("GoToPrenotazioneAppCommand", new Command(async () => await GoToPrenotazioneApp()));

	        // The banner needs both the user's flag and the caller's request.
	        ShowBanner = DataManager.UserData.HasCambiaFinale && showBannerCambiaFinale;

	        _forceHidePrenotaDaApp = forceHidePrenotaDaApp;
        }

        async System.Threading.Tasks.Task GoToPrenotazioneApp()
        {
			// A non-null result from CheckIsAlreadyLogged counts as logged in; otherwise the login
			// page opens with the pickup key.
			if (await DataManager.CheckIsAlreadyLogged() != null)
		        await Navigation.PushAsync(new HomePrenotazioniPage());
	        else
				await Navigation.PushAsync(new LoginPage(LoginKeys.RitiroIngombranti));
        }

	    async System.Threading.Tasks.Task OpenUrl(string url)
	    {
		    // The event is logged before opening the URL, with an empty property set.
		    App.Logger?.TrackEvent("click_banner_cambia_finale", new Dictionary<string, string>());

			await App.GoToUrl(url);
	    }
    }
}
