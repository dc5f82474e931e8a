/*
 * Shows the virtual cards and sends a certificate to a reader over NFC. When the page appears it
 * checks NFC support, subscribes to the plugin's events and starts listening, except on iOS. When
 * a tag is discovered, it renews the stored certificate if it has expired. It then writes one MIME
 * record to the tag, made of the padded device id, four spaces and the certificate, and each step
 * is logged remotely under a per-tag session id. A toolbar item opens a modal page for adding a
 * card and reloads the view model when that page closes with a reload request.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.NFC;
using System.ComponentModel;
using IlRifiutologo.Net;
using System.Text;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
   
    public partial class DashboardCassonettoNfcPage : ContentPage
    {
        private readonly DashboardCassonettoNfcViewModel _viewModel;

        /// <summary>
        /// Static, so it is shared by every instance of the page; Entry_Unfocused saves it only
        /// when it is not null.
        /// </summary>
        public static VirtualCard LastClickedCard;
        public const string MIME_TYPE = "application/it.renleto.rifiutologo";
        private NFCNdefTypeFormat _type;
        private bool _eventsAlreadySubscribed;
        private bool _deviceIsListening, _nfcIsEnabled;

        /// <summary>
        /// Static, and replaced with a new Guid each time a writable tag is found, so every log
        /// entry for one tag exchange carries the same session id.
        /// </summary>
        private static Guid _sessionId = Guid.Empty;

        public bool DeviceIsListening
        {
            get => _deviceIsListening;
            set
            {
                // Returns early on an unchanged value so bindings are not notified twice for the
                // same state.
                if (_deviceIsListening == value)
                    return;

                _deviceIsListening = value;
                OnPropertyChanged(nameof(DeviceIsListening));
            }
        }

        public bool NfcIsEnabled
        {
            get => _nfcIsEnabled;
            set
            {
                if (_nfcIsEnabled == value)
                    return;

                _nfcIsEnabled = value;
                OnPropertyChanged(nameof(NfcIsEnabled));
                // NfcIsDisabled has no backing field and is computed from NfcIsEnabled, so its
                // change must be raised here as well.
                OnPropertyChanged(nameof(NfcIsDisabled));
            }
        }

        public bool NfcIsDisabled => !NfcIsEnabled;

        public DashboardCassonettoNfcPage()
        {
            
            // Set before InitializeComponent so the platform check is ready before any listening
            // starts; StartListeningIfNotiOS reads it.
            _isDeviceiOS = Device.RuntimePlatform == "iOS";
            InitializeComponent();

            _viewModel = new DashboardCassonettoNfcViewModel(Navigation);
            _viewModel.Bind(this);

            // Checked only once in the constructor, so a later change to CanIAddCard does not add
            // or remove the toolbar item.
            if (_viewModel.CanIAddCard)
                ToolbarItems.Add(new ToolbarItem
                {
                    IconImageSource = "piu",
                    Text = "Aggiungi carta",
                    Command = new Command(async () =>
                    {
                        var page = new AggiungiCartaVirtualePage();
                        page.OnClose += async (reload) =>
                        {
                            // The IsBusy guard makes a second close while one is still being
                            // handled return at once, so the modal is not popped twice and data is
                            // not reloaded twice.
                            if (IsBusy) return;
                            IsBusy = true;
                            // Pops only when a modal is on the stack, so a close that happens
                            // after the modal is already gone does not pop something else.
                            if (App.Current.MainPage.Navigation.ModalStack.Any())
                                await App.Current.MainPage.Navigation.PopModalAsync();

                            if (reload)
                                await _viewModel.LoadData();

                            IsBusy = false;

                        };
                        await Navigation.OpenModalPageSingleClickAsync(new NavigationPage(page)
                        {
                            BarBackgroundColor = Color.FromHex("#44870a"),
                            BarTextColor = Color.White
                        });
                    })
                });
        }
        private readonly bool _isDeviceiOS;

        private void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Moves focus to an entry as soon as it becomes visible; hiding the entry does not
            // change focus.
            if (e.PropertyName == "IsVisible")
            {
                var entry = sender as Entry;
                if (entry.IsVisible)
                    entry.Focus();
            }
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            LastClickedCard?.SalvaCarta();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Set before any other CrossNFC call on this page; alerts below do not stop the flow,
            // so events are subscribed and listening is attempted even when NFC is unavailable or
            // disabled.
            CrossNFC.Legacy = false;
            if (CrossNFC.IsSupported)
            {
                if (!CrossNFC.Current.IsAvailable)
                {
                    await App.DisplayAlert("NFC non disponibile", "", "OK");
                }

                if (!CrossNFC.Current.IsEnabled)
                {
                    await App.DisplayAlert("NFC disabilitato", "", "OK");
                }

                SubscribeNFCEvents();
                await StartListeningIfNotiOS();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Removes the handlers before stopping, so no tag or status event reaches this page
            // after it is left with the back button.
            UnsubscribeNFCEvents();
            CrossNFC.Current.StopListening();
            return base.OnBackButtonPressed();
        }

        private async void ConferisciButton_Clicked(object sender, EventArgs e)
        {
            await Publish(NFCNdefTypeFormat.Mime);
        }

        private void SubscribeNFCEvents()
        {
            // OnAppearing can run many times; removing the handlers first keeps each one attached
            // once, otherwise every tag would be handled once per earlier appearance.
            if (_eventsAlreadySubscribed)
                UnsubscribeNFCEvents();

            _eventsAlreadySubscribed = true;

            CrossNFC.Current.OnMessagePublished += Current_OnMessagePublished;
            CrossNFC.Current.OnTagDiscovered += Current_OnTagDiscovered;
            CrossNFC.Current.OnNfcStatusChanged += Current_OnNfcStatusChanged;
            CrossNFC.Current.OnTagListeningStatusChanged += Current_OnTagListeningStatusChanged;
        }

        private void UnsubscribeNFCEvents()
        {
            CrossNFC.Current.OnMessagePublished -= Current_OnMessagePublished;
            CrossNFC.Current.OnTagDiscovered -= Current_OnTagDiscovered;
            CrossNFC.Current.OnNfcStatusChanged -= Current_OnNfcStatusChanged;
            CrossNFC.Current.OnTagListeningStatusChanged -= Current_OnTagListeningStatusChanged;
        }

        private void Current_OnTagListeningStatusChanged(bool isListening) => DeviceIsListening = isListening;

        private async void Current_OnNfcStatusChanged(bool isEnabled) => NfcIsEnabled = isEnabled;

        private async void Current_OnMessagePublished(ITagInfo tagInfo)
        {
            try
            {
                // Stops publishing after each published message, so a single StartPublishing call
                // leads to at most one write.
                CrossNFC.Current.StopPublishing();
            }
            catch (Exception ex)
            {
                await App.DisplayAlert(ex.Message, "", "OK");
            }
        }

        private async void Current_OnTagDiscovered(ITagInfo tagInfo, bool format)
        {
            // Returns before a session id is created, so nothing is logged for a device that
            // cannot write tags.
            if(!CrossNFC.Current.IsWritingTagSupported)
            {
                await App.DisplayAlert($"La scrittura dei tag nfc non è supportata su questo device.", "", "OK");
                return;
            }
            _sessionId = Guid.NewGuid();
            LogEventToLog( "Inizio invio certificato - tag NFC trovato", Settings.Current.DefaultCardNumber, 0);

            try
            {
                var certificate = CertificateManager.GetCertificate();
                // Expiry is judged from the date in Settings, not from the certificate bytes; a
                // date equal to the current time still counts as valid.
                if (Settings.Current.CertificateExpireDate >= DateTime.Now)
                {
                    LogEventToLog($"Certificato valido, scadenza: {Settings.Current.CertificateExpireDate:G}", Settings.Current.DefaultCardNumber, 0);
                }
                else
                {
                    LogEventToLog("Certificato scaduto", Settings.Current.DefaultCardNumber, 1);
                    // Waits synchronously for the service. If it returns null, certificate becomes
                    // null, and the Concat below throws, which the catch reports with severity 2.
                    certificate = Task.Run(async () => await TorbetroServices.GetNfcCertificate(App.ApplicationId, Settings.Current.DefaultCardNumber)).Result;
                    if(certificate!=null)
                    {
                        CertificateManager.SaveCertificate(certificate);
                        LogEventToLog($"Certificato rinnovato, scadenza {Settings.Current.CertificateExpireDate:G}", Settings.Current.DefaultCardNumber, 0);
                    }
                }

                var deviceID = Task.Run(async () => await TorbetroServices.GetNfcDeviceIdPadded(App.ApplicationId)).Result;
                string whiteBytes = "";
                // Builds four ASCII spaces (0x20), so a 16-byte device id followed by a 300-byte
                // certificate gives a 320-byte payload.
                for (int i = 0; i < 4; i++)
                {
                    whiteBytes += " ";
                }

                deviceID = deviceID.Concat(Encoding.ASCII.GetBytes(whiteBytes)).ToArray();

                var record = new NFCNdefRecord
                {
                    TypeFormat = NFCNdefTypeFormat.Mime,
                    MimeType = MIME_TYPE,
                    Payload = (deviceID.Concat(certificate)).ToArray()
                };

                // Replaces any records already on the tag info with this single record before
                // publishing.
                tagInfo.Records = new[] { record };

                CrossNFC.Current.PublishMessage(tagInfo, false);
                LogEventToLog($"Certificato inviato al lettore", Settings.Current.DefaultCardNumber, 0);
            }
            catch (Exception ex)
            {
                await App.DisplayAlert(ex.Message, "", "OK");
                LogEventToLog("Errore: certificato non inviato. Eccezione: " + ex.Message, Settings.Current.DefaultCardNumber, 2);
            }
        }

        private async void Button_Clicked_StopListening(object sender, EventArgs e)
        {
            await StopListening();
        }

        private async Task Publish(NFCNdefTypeFormat? type = null)
        {
            await StartListeningIfNotiOS();

            try
            {
                // Resets the stored format to the enum default when no type is given; Conferisci
                // always passes Mime.
                _type = default(NFCNdefTypeFormat);
                if (type != null)
                    _type = (NFCNdefTypeFormat)type;

                // Passes true only when Publish was called without a type.
                CrossNFC.Current.StartPublishing(type == null);
            }
            catch (Exception ex)
            {
                await App.DisplayAlert(ex.Message, "", "OK");
            }
        }

        private async Task StartListeningIfNotiOS()
        {
            // On iOS nothing is started here, so OnAppearing and Publish do not begin a listening
            // session on that platform.
            if (_isDeviceiOS) return;
            await BeginListening();
        }

        private async Task BeginListening()
        {
            try
            {
                CrossNFC.Current.StartListening();
            }
            catch (Exception ex)
            {
                await App.DisplayAlert(ex.Message, "", "OK");
            }
        }

        private async Task StopListening()
        {
            try
            {
                CrossNFC.Current.StopListening();
            }
            catch (Exception ex)
            {
                await App.DisplayAlert(ex.Message, "", "OK");
            }
        }

        /// <summary>
        /// Sends the message with timestamp, card number, session id, severity, application id and
        /// device details. Any exception is swallowed, so a logging failure never reaches the NFC
        /// flow.
        /// </summary>
        private async Task LogEventToLog(string message, string cardNumber, int severity)
        {
            try
            {
                await TorbetroServices.LogCardEventAsync(message, DateTime.Now,
                        cardNumber,
                        _sessionId.ToString(),
                        severity,
                        App.ApplicationId,
                        Xamarin.Essentials.DeviceInfo.Platform.ToString(),
                        Xamarin.Essentials.AppInfo.VersionString,
                        Xamarin.Essentials.DeviceInfo.Model,
                        Xamarin.Essentials.DeviceInfo.VersionString);
            }
            catch { }
        }
    }
}
