/*
 * Exposes app settings as observable properties stored in Xamarin.Essentials Preferences and
 * reached through the shared Current instance. Each persisted getter reads storage again, so
 * nothing is cached in memory, and object and list values are rebuilt from JSON on every access.
 * Setters compare the new value with the stored one, write only on a change, then raise
 * PropertyChanged so bound views refresh. Simple values use typed Preferences entries and complex
 * ones are stored as Json.NET text. IsConnected is the one value held only in memory.
 * PermissionUtility uses FirstTimeAskedPermissions, and GetConfigData supplies context for error
 * reports.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;
using MvvmHelpers;

namespace IlRifiutologo
{
    /// <summary>
    /// Created on the first access of Current and reused after that. Another instance would read
    /// the same stored values, but its change events would reach only its own subscribers.
    /// </summary>
    public class Settings : ObservableObject // Simple wrapper around Preferences 
    {
        #region public Singleton Instance
        private static Settings _settings = null;
        public static Settings Current => _settings ?? (_settings = new Settings());
        #endregion 

        public bool PushNotificationsEnabled
        {
            // Reads true when the key has never been written, so notifications count as enabled
            // until something stores false.
            get => Preferences.Get(SettingsKeys.PushNotificationsEnabled, true);
            set
            {
                // The getter reads Preferences, so this compares against the stored value and
                // skips both the write and the event when nothing changes. The other setters
                // follow the same pattern.
                if (PushNotificationsEnabled == value) return; 

                Preferences.Set(SettingsKeys.PushNotificationsEnabled, value);
                OnPropertyChanged(nameof(PushNotificationsEnabled));
            }
        }


        public bool PushNotificationsActive
        {
            // Unlike PushNotificationsEnabled, this reads false when unset and is kept under its
            // own key.
            get => Preferences.Get(SettingsKeys.PushNotificationsActive, false);
            set
            {
                if (PushNotificationsActive == value) return;

                Preferences.Set(SettingsKeys.PushNotificationsActive, value);
                OnPropertyChanged(nameof(PushNotificationsActive));
            }
        }


        public int NumeroOrePrimaDellaSegnalazione
        {
            // Reads 0 when unset. The setter stores any int as given, with no range check.
            get => Preferences.Get(SettingsKeys.NumeroOrePrimaDellaSegnalazione, 0);
            set
            {
                if (NumeroOrePrimaDellaSegnalazione == value) return; 

                Preferences.Set(SettingsKeys.NumeroOrePrimaDellaSegnalazione, value);
                OnPropertyChanged(nameof(NumeroOrePrimaDellaSegnalazione));
            }
        }



        public bool IsFirstRun
        {
            // A missing key reads as true, so the app treats each run as the first until something
            // assigns false.
            get => Preferences.Get(SettingsKeys.IsFirstRun, true);
            set
            {
                if (IsFirstRun == value) return;

                Preferences.Set(SettingsKeys.IsFirstRun, value);
                OnPropertyChanged(nameof(IsFirstRun));
            }
        }



        public bool GooglePlayChecked
        {
            get => Preferences.Get(SettingsKeys.GooglePlayChecked, false);
            set 
            { 
                if (GooglePlayChecked == value) return;
                Preferences.Set(SettingsKeys.GooglePlayChecked, value);
                OnPropertyChanged(nameof(GooglePlayChecked));
            }
        }


        public bool PushRegistered
        {
            get => Preferences.Get(SettingsKeys.PushRegistered, false);
            set
            {
                if (PushRegistered == value) return;
                Preferences.Set(SettingsKeys.PushRegistered, value);
                OnPropertyChanged(nameof(PushRegistered));
            }
        }


        /// <summary>
        /// Builds context for logger reports from the selected location. It returns an empty
        /// dictionary when no comune is selected. Otherwise it always includes "Comune", and adds
        /// "Indirizzo" and "Civico" only when those values are set.
        /// </summary>
        public IDictionary<string, string> GetConfigData()
        {
            // Any exception, such as stored JSON that no longer deserializes, produces an empty
            // dictionary, so a failure while gathering data is not rethrown.
            try
            {
                if (ComuneSelezionato == null) return new Dictionary<string, string>();
                var dic = new Dictionary<string, string>
                {
                    { "Comune", ComuneSelezionato.ToString() }
                };
                if (IndirizzoSelezionato != null) dic.Add("Indirizzo",IndirizzoSelezionato.ToString());
                if (NumeroCivicoSelezionato != null) dic.Add("Civico", NumeroCivicoSelezionato.ToString());
                return dic;
            }
            catch
            {
                return new Dictionary<string, string>();
            }
        }


        public IList<string> BannersAlreadyShown
        {
            get
            {
                // Preferences.Get with a null default returns null for a missing key, and that
                // case falls through to a new empty list.
                var settingValue = Preferences.Get(SettingsKeys.IsBannerAlreadyShown, null);
                
                if (!string.IsNullOrEmpty(settingValue)) 
                    return JsonConvert.DeserializeObject<IList<string>>(settingValue);
                
                // A new list comes back on every read. Adding to it stores nothing until the whole
                // list is assigned back to the property.
                IList<string> ret = new List<string>();
                
                return ret;
            }
            set
            {
                // The getter never returns the caller's instance, and Equals on two list instances
                // compares references, so assigning a non-null list always serializes it and
                // raises PropertyChanged. Assigning null stores the text "null", which later reads
                // back as null instead of an empty list.
                if (Equals(BannersAlreadyShown, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.IsBannerAlreadyShown, serialized);
                OnPropertyChanged(nameof(BannersAlreadyShown));
            }
        }

        /// <summary>
        /// Holds the permission type names that PermissionUtility records after its first request.
        /// It uses the same JSON list scheme, fresh-list reads and assign-back rule as
        /// BannersAlreadyShown.
        /// </summary>
        public IList<string> FirstTimeAskedPermissions
        {
            get
            {
                var settingValue = Preferences.Get(SettingsKeys.FirstTimeAskedPermissions, null);

                if (!string.IsNullOrEmpty(settingValue))
                    return JsonConvert.DeserializeObject<IList<string>>(settingValue);

                IList<string> ret = new List<string>();

                return ret;
            }
            set
            {
                if (Equals(FirstTimeAskedPermissions, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.FirstTimeAskedPermissions, serialized);
                OnPropertyChanged(nameof(FirstTimeAskedPermissions));
            }
        }


        public DateTime LastSync
        {
            // DateTime.MinValue means no sync has been recorded yet.
            get => Preferences.Get(SettingsKeys.LastSync, DateTime.MinValue);
            set
            {
                // DateTime equality compares ticks and ignores Kind, so a value that differs only
                // in Kind counts as unchanged.
                if (Equals(LastSync, value)) return;
                // SpecifyKind only relabels the Kind and does not shift the clock time, so a local
                // 10:00 is stored as 10:00 UTC.
                var valueUtc = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                Preferences.Set(SettingsKeys.LastSync, valueUtc);
                OnPropertyChanged(nameof(LastSync));
            }
        }


        public DateTime CertificateExpireDate
        {
            // Stored under the CertificateExpireTime key, with the same MinValue default and UTC
            // relabelling as LastSync.
            get => Preferences.Get(SettingsKeys.CertificateExpireTime, DateTime.MinValue);
            set
            {
                if (Equals(CertificateExpireDate, value)) return;
                var valueUtc = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                Preferences.Set(SettingsKeys.CertificateExpireTime, valueUtc);
                OnPropertyChanged(nameof(CertificateExpireDate));
            }
        }




        public string PushToken
        {
            // Reads an empty string when unset. The ordinal comparison in the setter treats a
            // change of letter case as a change.
            get => Preferences.Get(SettingsKeys.PushToken, string.Empty);
            set
            {
                if (String.Equals(PushToken, value, StringComparison.Ordinal)) return;

                Preferences.Set(SettingsKeys.PushToken, value);
                OnPropertyChanged(nameof(PushToken));
            }
        }




        public string ApplicationId
        {
            // Uses a literal key instead of a SettingsKeys constant. Changing the literal would
            // leave any value stored under the old key unread; the same holds for the other
            // literal keys below.
            get => Preferences.Get("ApplicationId", string.Empty);
            set
            {
                if (String.Equals(ApplicationId, value, StringComparison.Ordinal)) return;

                Preferences.Set("ApplicationId", value);
                OnPropertyChanged(nameof(ApplicationId));
            }
        }

        public string UserUuid
        {
            get => Preferences.Get("UserUuid", string.Empty);
            set
            {
                if (String.Equals(UserUuid, value, StringComparison.Ordinal)) return;

                Preferences.Set("UserUuid", value);
                OnPropertyChanged(nameof(UserUuid));
            }
        }



        public string DefaultCardNumber
        {
            get => Preferences.Get(SettingsKeys.DefaultCardNumber, string.Empty);
            set
            {
                if (String.Equals(DefaultCardNumber, value, StringComparison.Ordinal)) return;

                Preferences.Set(SettingsKeys.DefaultCardNumber, value);
                OnPropertyChanged(nameof(DefaultCardNumber));
            }
        }

        /// <summary>
        /// Backing field only: connectivity is kept in memory, starts false and is never written to
        /// Preferences.
        /// </summary>
        private bool _isConnected;
        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                if(_isConnected == value) return;
                _isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }



        /// <summary>
        /// Read alert ids stored as a JSON list, with the same fresh-list reads and assign-back
        /// rule as BannersAlreadyShown.
        /// </summary>
        public IList<string> IdAlertLetti
        {
            get
            {
                var settingValue = Preferences.Get(SettingsKeys.IdAlertLetti, null);

                if (!string.IsNullOrEmpty(settingValue))
                    return JsonConvert.DeserializeObject<IList<string>>(settingValue);

                IList<string> ret = new List<string>();

                return ret;
            }
            set
            {
                if (Equals(IdAlertLetti, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.IdAlertLetti, serialized);
                OnPropertyChanged(nameof(IdAlertLetti));
            }
        }


        public Comune ComuneSelezionato
        {
            get
            {
                // Deserialized from JSON on every read, so each access returns a new Comune
                // object. Whether the setter's Equals check finds no change depends on how Comune
                // defines equality.
                var settingValue = Preferences.Get(SettingsKeys.ComuneSelezionato, null);

                // An empty or missing entry gives null. A cleared value is stored as the text
                // "null", which also deserializes to null.
                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Comune>(settingValue) : null;
            }
            set
            {
                if (Equals(ComuneSelezionato, value))
                {
                    return;
                }

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.ComuneSelezionato, serialized);
                OnPropertyChanged(nameof(ComuneSelezionato));
            }
        }



        public Address IndirizzoSelezionato
        {
            get
            {
                // Same JSON scheme as ComuneSelezionato. GetConfigData reports it under
                // "Indirizzo".
                var settingValue = Preferences.Get(SettingsKeys.IndirizzoSelezionato, null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Address>(settingValue) : null;
            }
            set
            {
                if (Equals(IndirizzoSelezionato, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.IndirizzoSelezionato, serialized);
                OnPropertyChanged(nameof(IndirizzoSelezionato));
            }
        }


        public HouseNumber NumeroCivicoSelezionato
        {
            get
            {
                var settingValue = Preferences.Get(SettingsKeys.CivicoSelezionato, null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<HouseNumber>(settingValue) : null;
            }
            set
            {
                // Uses == instead of Equals. Unless HouseNumber overloads the operator, two
                // separately deserialized objects compare unequal, so the setter writes again.
                if (NumeroCivicoSelezionato == value) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.CivicoSelezionato, serialized);
                OnPropertyChanged(nameof(NumeroCivicoSelezionato));
            }
        }



        public CategoriaAzienda CategoriaAziendaSelezionata
        {
            get
            {
                // Stored under the SottocategoriaAziendaSelezionata key, not a key named after
                // this property.
                var settingValue = Preferences.Get(SettingsKeys.SottocategoriaAziendaSelezionata, null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<CategoriaAzienda>(settingValue) : null;
            }
            set
            {
                if (CategoriaAziendaSelezionata == value) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.SottocategoriaAziendaSelezionata, serialized);
                OnPropertyChanged(nameof(CategoriaAziendaSelezionata));
            }
        }

        public Position? CoordinateIndirizzoCasaSelezionato
        {
            get
            {
                var settingValue = Preferences.Get(SettingsKeys.CoordinateIndirizzoCasa, null);

                // A nullable Position is round-tripped through JSON. Assigning null writes "null",
                // which reads back as null, so a cleared value and a never-set value both return
                // null.
                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Position?>(settingValue) : null;
            }
            set
            {
                if (Equals(CoordinateIndirizzoCasaSelezionato, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.CoordinateIndirizzoCasa, serialized);
                OnPropertyChanged(nameof(CoordinateIndirizzoCasaSelezionato));
            }
        }


        #region Utenza
        public TipoUtenza TipoUtenza
        {
            // Stored as the enum's int value. An unset key reads as 0 cast to TipoUtenza.
            get => (TipoUtenza)Preferences.Get(SettingsKeys.TipoUtenza, 0);
            set
            {
                if (TipoUtenza == value) return;

                Preferences.Set(SettingsKeys.TipoUtenza, (int)value);
                OnPropertyChanged(nameof(TipoUtenza));
            }
        }


        // userData
        public string BioMasseNumeroCellulare
        {
            // A plain string under a literal key that reads empty when unset. This and the
            // following userData and Account strings all use the ordinal compare-then-write
            // pattern.
            get => Preferences.Get("BioMasseNumeroCellulare", string.Empty);
            set
            {
                if (String.Equals(BioMasseNumeroCellulare, value, StringComparison.Ordinal)) return;

                Preferences.Set("BioMasseNumeroCellulare", value);
                OnPropertyChanged(nameof(BioMasseNumeroCellulare));
            }
        }

        // userData
        public string BioMasseCodiceFiscale
        {
            get => Preferences.Get("BioMasseCodiceFiscale", string.Empty);
            set
            {
                if (String.Equals(BioMasseCodiceFiscale, value, StringComparison.Ordinal)) return;

                Preferences.Set("BioMasseCodiceFiscale", value);
                OnPropertyChanged(nameof(BioMasseCodiceFiscale));
            }
        }

        // Account
        public string OauthNomeCognome
        {
            get => Preferences.Get("OauthNomeCognome", string.Empty);
            set
            {
                if (String.Equals(OauthNomeCognome, value, StringComparison.Ordinal)) return;

                Preferences.Set("OauthNomeCognome", value);
                OnPropertyChanged(nameof(OauthNomeCognome));
            }
        }

        // Account
        public string OauthCodiceFiscale
        {
            get => Preferences.Get("OauthCodiceFiscale", string.Empty);
            set
            {
                if (String.Equals(OauthCodiceFiscale, value, StringComparison.Ordinal)) return;

                Preferences.Set("OauthCodiceFiscale", value);
                OnPropertyChanged(nameof(OauthCodiceFiscale));
            }
        }


        // Account
        public string OauthTelefonoCellulare
        {
            get => Preferences.Get("OauthTelefonoCellulare", string.Empty);
            set
            {
                if (String.Equals(OauthTelefonoCellulare, value, StringComparison.Ordinal)) return;

                Preferences.Set("OauthTelefonoCellulare", value);
                OnPropertyChanged(nameof(OauthTelefonoCellulare));
            }
        }


        // Account
        public string OauthCodiceCliente
        {
            get => Preferences.Get("OauthCodiceCliente", string.Empty);
            set
            {
                if (String.Equals(OauthCodiceCliente, value, StringComparison.Ordinal)) return;

                Preferences.Set("OauthCodiceCliente", value);
                OnPropertyChanged(nameof(OauthCodiceCliente));
            }
        }


        // Account
        public string OauthCodiceContratto
        {
            get => Preferences.Get("OauthCodiceContratto", string.Empty);
            set
            {
                if (String.Equals(OauthCodiceContratto, value, StringComparison.Ordinal)) return;

                Preferences.Set("OauthCodiceContratto", value);
                OnPropertyChanged(nameof(OauthCodiceContratto));
            }
        }



        public Comune RitiroComune
        {
            get
            {
                // Has its own literal key and JSON entry, separate from ComuneSelezionato.
                // Changing one never updates the other.
                var settingValue = Preferences.Get("RitiroComune", null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Comune>(settingValue) : null;
            }
            set
            {
                if (Equals(RitiroComune, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set("RitiroComune", serialized);
                OnPropertyChanged(nameof(RitiroComune));
            }
        }


        public Address RitiroIndirizzo
        {
            get
            {
                var settingValue = Preferences.Get("RitiroIndirizzo", null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Address>(settingValue) : null;
            }
            set
            {
                if (Equals(RitiroIndirizzo, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set("RitiroIndirizzo", serialized);
                OnPropertyChanged(nameof(RitiroIndirizzo));
            }
        }


        public string RitiroNumeroCivico
        {
            // This stores the house number as a plain string, while RitiroCivico below stores a
            // HouseNumber object under a different key. Nothing in this class keeps the two in
            // step.
            get => Preferences.Get("RitiroNumeroCivico", string.Empty);
            set
            {
                if (String.Equals(RitiroNumeroCivico, value, StringComparison.Ordinal)) return;

                Preferences.Set("RitiroNumeroCivico", value);
                OnPropertyChanged(nameof(RitiroNumeroCivico));
            }
        }

        public HouseNumber RitiroCivico
        {
            get
            {
                // Same JSON scheme and == comparison as NumeroCivicoSelezionato.
                var settingValue = Preferences.Get("RitiroCivico", null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<HouseNumber>(settingValue) : null;
            }
            set
            {
                if (RitiroCivico == value) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set("RitiroCivico", serialized);
                OnPropertyChanged(nameof(RitiroCivico));
            }
        }

        #endregion


        public string CurrentUsername
        {
            // Reads an empty string when unset. The literal key is shared by nothing else in this
            // class.
            get => Preferences.Get("CurrentUsername", string.Empty);
            set
            {
                if (String.Equals(CurrentUsername, value, StringComparison.Ordinal)) return;

                Preferences.Set("CurrentUsername", value);
                OnPropertyChanged(nameof(CurrentUsername));
            }
        }



        public IList<VirtualCard> ListaCarteSmeraldoFisiche
        {
            get
            {
                // A list of VirtualCard stored as a single JSON array. Changing the returned list
                // stores nothing until the whole list is assigned back.
                var settingValue = Preferences.Get(SettingsKeys.ListaCarteSmeraldoFisiche, null);
                
                if (!string.IsNullOrEmpty(settingValue)) 
                    return JsonConvert.DeserializeObject<IList<VirtualCard>>(settingValue);
                
                IList<VirtualCard> ret = new List<VirtualCard>();
                
                return ret;
            }
            set
            {
                // As with the string lists, the getter returns a new instance each time, so
                // assigning a non-null list always writes and raises PropertyChanged.
                if (Equals(ListaCarteSmeraldoFisiche, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.ListaCarteSmeraldoFisiche, serialized);
                OnPropertyChanged(nameof(ListaCarteSmeraldoFisiche));
            }
        }



        #region Step2

        public Comune ComuneSmartySelezionato
        {
            get
            {
                // Step2 repeats comune, address and house number under separate Smarty keys, so
                // these values can differ from ComuneSelezionato and its related values.
                var settingValue = Preferences.Get(SettingsKeys.ComuneSmartySelezionato, null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Comune>(settingValue) : null;
            }
            set
            {
                if (Equals(ComuneSmartySelezionato, value))
                {
                    return;
                }

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.ComuneSmartySelezionato, serialized);
                OnPropertyChanged(nameof(ComuneSmartySelezionato));
            }
        }



        public Address IndirizzoSmartySelezionato
        {
            get
            {
                var settingValue = Preferences.Get(SettingsKeys.IndirizzoSmartySelezionato, null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<Address>(settingValue) : null;
            }
            set
            {
                if (Equals(IndirizzoSmartySelezionato, value)) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.IndirizzoSmartySelezionato, serialized);
                OnPropertyChanged(nameof(IndirizzoSmartySelezionato));
            }
        }


        public HouseNumber NumeroCivicoSmartySelezionato
        {
            get
            {
                // Same JSON scheme and == comparison as NumeroCivicoSelezionato, stored under its
                // own Smarty key.
                var settingValue = Preferences.Get(SettingsKeys.NumeroCivicoSmartySelezionato, null);

                return !string.IsNullOrEmpty(settingValue) ? JsonConvert.DeserializeObject<HouseNumber>(settingValue) : null;
            }
            set
            {
                if (NumeroCivicoSmartySelezionato == value) return;

                var serialized = JsonConvert.SerializeObject(value);
                Preferences.Set(SettingsKeys.NumeroCivicoSmartySelezionato, serialized);
                OnPropertyChanged(nameof(NumeroCivicoSmartySelezionato));
            }
        }



        public DateTime LastSendReportBidoncini
        {
            // Reads MinValue until the first report time is stored. The setter applies the same
            // tick-only comparison and UTC relabelling as LastSync.
            get => Preferences.Get(SettingsKeys.LastSendReportBidoncini, DateTime.MinValue);
            set
            {
                if (Equals(LastSendReportBidoncini, value)) return;
                var valueUtc = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                Preferences.Set(SettingsKeys.LastSendReportBidoncini, valueUtc);
                OnPropertyChanged(nameof(LastSendReportBidoncini));
            }
        }
        #endregion

    }
}
