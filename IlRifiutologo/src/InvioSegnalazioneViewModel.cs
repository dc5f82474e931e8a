/*
 * Holds one report while it is written. The photo path, position, report type and area id are
 * fixed when the object is built, and the user fills in the text fields. LoadPosition fills the
 * map image and the detected address; SendReport sends whatever those hold when it runs, null
 * included. SendReport checks, in order, the busy flag, the first required field left empty and
 * the privacy consent, so the user sees one message at a time. On success it logs an event, tells
 * the user and pops the page; on failure it logs the error and keeps the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace IlRifiutologo
{
    /// <summary>
    /// The report form: photo, notes, the detected position, the fields the service asks for
    /// (its *Obbligatorio flags show them and make them mandatory) and the privacy consent.
    /// </summary>
    public class InvioSegnalazioneViewModel : ViewModelBase
    {
        /// <summary>
        /// Position of the report; its latitude, longitude and accuracy go into the request
        /// unchanged.
        /// </summary>
        readonly Location _position;
        /// <summary>
        /// The report type chosen before this form: its name and icon head the page, and its
        /// *Obbligatorio flags drive both the visibility of the fields and MissingField.
        /// </summary>
        readonly ServiziSapLookups _tipoSegnalazione;
        /// <summary>
        /// Area id of the report service, given by the caller and sent as IdComuneSap; the privacy
        /// link below uses DataManager.UserData.Comune.Id instead.
        /// </summary>
        readonly int _idComuneSap;

        string notes;
        ImageSource locationMap;
        string posizioneRilevata;
        /// <summary>
        /// Address typed by the user, sent beside the detected one as IndirizzoUtente; neither
        /// replaces the other.
        /// </summary>
        string posizioneRilevataCustom;
        string codiceContratto;
        string codiceFiscalePartitaIva;
        string nomeRagioneSociale;
        string sceltaTipoRifiuto;
        string numeroTelefono;
        string codiceIdentificativoBidone;
        bool consensoPrivacy;
        /// <summary>
        /// Set once the privacy notice has been opened; SendReport checks only ConsensoPrivacy, not
        /// this flag.
        /// </summary>
        bool hasReadPrivacyPolicy;

        public ICommand SendReportCommand => GetCommand();
        public ICommand GoToPrivacyCommand => GetCommand();

        public string ReportImagePath { get; }
        public string ReportTypeImage => _tipoSegnalazione.Icona;
        public string ReportTypeDescription => _tipoSegnalazione.Nome;

        /// <summary>
        /// Each flag both shows a field and makes MissingField require it, so a field is required
        /// exactly when it is visible.
        /// </summary>
        public bool IsVisibleCodiceContratto => _tipoSegnalazione.CodiceContrattoObbligatorio;
        public bool IsVisibleCodiceFiscalePartitaIva => _tipoSegnalazione.CodiceFiscalePartitaIvaObbligatorio;
        public bool IsVisibleNomeRagioneSociale => _tipoSegnalazione.NomeRagioneSocialeObbligatorio;
        public bool IsVisibleSceltaTipoRifiuto => _tipoSegnalazione.SceltaTipoRifiutoObbligatorio;
        public bool IsVisibleNumeroTelefono => _tipoSegnalazione.NumeroTelefonoObbligatorio;
        public bool IsVisibleCodiceIdentificativoBidone => _tipoSegnalazione.CodiceIdentificativoBidoneObbligatorio;

        /// <summary>
        /// Null until DataManager.Lookups is loaded, and the picker then has no items; HtmlContent
        /// below is null in the same case.
        /// </summary>
        public IList<string> ItemsTipoRifiuto => DataManager.Lookups?.SceltaTipoRifiuto;
        public string HtmlContent => DataManager.Lookups?.InformativaPrivacy;

        public string Notes { get => notes; set => SetProperty(ref notes, value); }
        public ImageSource LocationMap { get => locationMap; set => SetProperty(ref locationMap, value); }
        public string PosizioneRilevata { get => posizioneRilevata; set => SetProperty(ref posizioneRilevata, value); }
        public string PosizioneRilevataCustom { get => posizioneRilevataCustom; set => SetProperty(ref posizioneRilevataCustom, value); }
        public string CodiceContratto { get => codiceContratto; set => SetProperty(ref codiceContratto, value); }
        public string CodiceFiscalePartitaIva { get => codiceFiscalePartitaIva; set => SetProperty(ref codiceFiscalePartitaIva, value); }
        public string NomeRagioneSociale { get => nomeRagioneSociale; set => SetProperty(ref nomeRagioneSociale, value); }
        public string SceltaTipoRifiuto { get => sceltaTipoRifiuto; set => SetProperty(ref sceltaTipoRifiuto, value); }
        public string NumeroTelefono { get => numeroTelefono; set => SetProperty(ref numeroTelefono, value); }
        public string CodiceIdentificativoBidone { get => codiceIdentificativoBidone; set => SetProperty(ref codiceIdentificativoBidone, value); }
        public bool ConsensoPrivacy { get => consensoPrivacy; set => SetProperty(ref consensoPrivacy, value); }
        public bool HasReadPrivacyPolicy { get => hasReadPrivacyPolicy; set => SetProperty(ref hasReadPrivacyPolicy, value); }

        /// <summary>
        /// SendReport reads the image file only when the report is sent, not here, so the file must
        /// still exist at that point.
        /// </summary>
        public InvioSegnalazioneViewModel(string imageFilePath, Location position, ServiziSapLookups tipoSegnalazione, int idComuneSap, INavigation navigation) : base(navigation)
        {
            ReportImagePath = imageFilePath;
            _position = position;
            _tipoSegnalazione = tipoSegnalazione;
            _idComuneSap = idComuneSap;
            AddCommand(nameof(SendReportCommand), new Command(async () => await SendReport()));
            AddCommand(nameof(GoToPrivacyCommand), new Command(async () => await GoToPrivacy()));
        }

        /// <summary>
        /// The map image and the address of the report's position; a failure of either leaves it
        /// empty (the user may type the address).
        /// </summary>
        public async Task LoadPosition()
        {
            try
            {
                // A null map leaves LocationMap unset, and the page then shows no image.
                var map = await GoogleServices.GetStaticMap(_position.Latitude, _position.Longitude, ApiKeys.GoogleMapsApyKey);
                if (map != null)
                    LocationMap = ImageSource.FromStream(() => map);

                // The first address wins and an empty result gives null; because both calls share
                // one try, a failure of the map call skips the geocoding too.
                var addresses = await new Geocoder().GetAddressesForPositionAsync(new Position(_position.Latitude, _position.Longitude));
                PosizioneRilevata = addresses.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Only logged: the user can still type the address and send the report.
                App.Logger?.Report(ex, Settings.GetConfigData());
            }
        }

        async Task GoToPrivacy()
        {
            // Set before the link opens, so it is true even if opening the link fails.
            HasReadPrivacyPolicy = true;
            // The notice is chosen by the user's area id, so DataManager.UserData must be set when
            // this runs.
            await GenericUtility.OpenUrl($"https://www.wasteguide.example/pdf/informativa.php?id={DataManager.UserData.Comune.Id}");
        }

        /// <summary>
        /// The first shown field left empty, or null when all are given.
        /// </summary>
        string MissingField() => new[]
        {
            (IsVisibleCodiceContratto, CodiceContratto, "il codice contratto"),
            (IsVisibleCodiceFiscalePartitaIva, CodiceFiscalePartitaIva, "il codice fiscale o la partita IVA"),
            (IsVisibleNomeRagioneSociale, NomeRagioneSociale, "il nome o la ragione sociale"),
            (IsVisibleSceltaTipoRifiuto, SceltaTipoRifiuto, "il tipo di rifiuto"),
            (IsVisibleNumeroTelefono, NumeroTelefono, "il numero di telefono"),
            (IsVisibleCodiceIdentificativoBidone, CodiceIdentificativoBidone, "il codice identificativo del bidone"),
        }.FirstOrDefault(x => x.Item1 && string.IsNullOrWhiteSpace(x.Item2)).Item3;

        /// <summary>
        /// Validation runs before IsBusy is set, so a refused form never shows the busy state.
        /// </summary>
        async Task SendReport()
        {
            if (IsBusy)
                return;

            // Example: with contract code and phone both required and both blank, the message
            // names only the contract code, the first in MissingField's order; the phone is asked
            // for after the code is filled.
            var missing = MissingField();
            if (missing != null)
            {
                await App.DisplayAlert($"Specificare {missing}", "", "OK");
                return;
            }

            // Checked after the fields, so consent is the last thing asked for.
            if (!ConsensoPrivacy)
            {
                await App.DisplayAlert("Manca la conferma di presa visione dell’informativa privacy.", "", "OK");
                return;
            }

            IsBusy = true;
            try
            {
                // Any failure from here on, including reading the photo, ends in the single
                // generic connection message.
                await App.CheckConnection();

                // The photo is read whole and sent as Base64, which makes it about a third larger
                // than the file; the returned id is the service's reference, logged below.
                var id = await TorbetroServices.SendSegnalazioneAsync(new SegnalazioneRequest
                {
                    Categoria = _tipoSegnalazione.CodiceApp,
                    Descrizione = Notes,
                    IdComuneSap = _idComuneSap,
                    IndirizzoRilevato = PosizioneRilevata,
                    IndirizzoUtente = PosizioneRilevataCustom,
                    Latitudine = _position.Latitude,
                    Longitudine = _position.Longitude,
                    GpsDetail = $"Accuratezza {_position.Accuracy} m",
                    Foto = Convert.ToBase64String(File.ReadAllBytes(ReportImagePath)),
                    ApplicationId = App.ApplicationId,
                    DeviceId = App.ApplicationId,
                    DeviceOS = DeviceInfo.Platform.ToString(),
                    VersioneApp = AppInfo.VersionString,
                    NomeDevice = DeviceInfo.Model,
                    VersioneSistemaOperativo = DeviceInfo.VersionString,
                    CodiceContratto = CodiceContratto,
                    CfPartitaIva = CodiceFiscalePartitaIva,
                    NomeRagioneSociale = NomeRagioneSociale,
                    NumeroTelefono = NumeroTelefono,
                    SceltaTipoRifiuto = SceltaTipoRifiuto,
                    CodiceIdentificativoBidone = CodiceIdentificativoBidone
                });

                // The event carries the report type code and the new id.
                App.Logger?.TrackEvent("invio_segnalazione", new Dictionary<string, string> { { "categoria", _tipoSegnalazione.CodiceApp }, { "id", id } });
                await App.DisplayAlert("Segnalazione inviata con successo. Riceverai una notifica quando verrà presa in carico.", "", "OK");
                // Returns to the previous page; finally clears the busy flag after this.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // The form keeps its values, so the user can send again.
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Impossibile inviare la segnalazione, controllare la connessione alla rete e riprovare.", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
